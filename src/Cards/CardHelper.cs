using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Cards.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards;

/// <summary>
/// Registers card types, adds cards, creates one notification per recipient account, and reads,
/// dismisses and cleans up those notifications. Card types are keyed by the full name of the CLR
/// type passed as T.
/// </summary>
public class CardHelper
{
    public readonly ICmsAuthorizationService CmsAuthorizationService;

    public readonly CmsAccountHelper CmsAccountHelper;

    public CardHelper(CmsAccountHelper cmsAccountHelper, ICmsAuthorizationService cmsAuthorizationService)
    {
        this.CmsAuthorizationService = cmsAuthorizationService;
        this.CmsAccountHelper = cmsAccountHelper;
    }

    public virtual CardsDefinitionEntity GetCardDefinition<T>(EntityHelper helper) where T : class
    {
        // The definition is looked up by the full type name, so renaming or moving the class T
        // makes it a new card type with no history.
        return helper.FetchEntity<CardsDefinitionEntity>(CardsDefinitionFields.Label == typeof(T).FullName);
    }

    /// <summary>
    /// When none is stored, a definition is created for T. The attribute's Related value, when
    /// present, overrides the related argument.
    /// </summary>
    public virtual CardsDefinitionEntity GetOrCreateCardDefinition<T>(EntityHelper helper, CardsDefinitionRelates related) where T : class
    {
        CardsDefinitionEntity card;
        var type = typeof(T);

        // Without lock
        card = helper.FetchEntity<CardsDefinitionEntity>(CardsDefinitionFields.Label == type.FullName);
        // This first fetch skips the lock on the common path where the definition already exists.
        if (card.Exists())
        {
            return card;
        }

        // Lock to save
        lock (type)
        {
            // fetch
            card = helper.FetchEntity<CardsDefinitionEntity>(CardsDefinitionFields.Label == type.FullName);
            // The fetch is repeated inside the lock because another thread may have saved the
            // definition between the first check and taking the lock. This only guards threads of
            // one process sharing the same Type object.
            if (card.Exists())
            {
                return card;
            }

            // Check for attribute
            var attribute = type.GetTypeInfo().GetCustomAttributes<CartDefinitionAttribute>(false).FirstOrDefault();
            uint? fkAuthorization = null;
            if (attribute != null)
            {
                fkAuthorization = attribute.FkAuthorization;
                if (fkAuthorization is null)
                {
                    var bag = this.CmsAuthorizationService.Current;
                    if (!string.IsNullOrEmpty(attribute.Authorization))
                    {
                        fkAuthorization = bag.Find(attribute.Authorization)?.Id;
                    }
                }
            }

            // Save the card type in persistency
            card = new CardsDefinitionEntity()
                           {
                                   Label        = type.FullName,
                                   Relates      = attribute?.Related ?? related,
                                   FkNotifyAuthorization = fkAuthorization,
                                   DateCreated  = DateTime.Now,
                                   DateModified = DateTime.Now,
                           };
            card.Save(helper);
            return card;
        }
    }

    /// <summary>
    /// Throws rather than creating a definition, because recipients can only be read from a stored
    /// definition.
    /// </summary>
    public virtual List<uint> GetRecipients<T>(EntityHelper entityHelper)where T : class
    {
        var card = GetCardDefinition<T>(entityHelper);
        if (!card.Exists())
        {
            throw new Exception("Card definition doesn't exist");
        }

        return GetRecipients(entityHelper, card);
    }

    /// <summary>
    /// Recipients come from a fixed account, from every account with exactly the given
    /// authorization, or both. Distinct removes the overlap, for example account 7 set directly and
    /// also holding the authorization.
    /// </summary>
    public virtual List<uint> GetRecipients(EntityHelper entityHelper, CardsDefinitionEntity cardDefinition)
    {
        var recipients = new List<uint>();

        if (cardDefinition.FkNotifyAccount.HasValue)
        {
            recipients.Add(cardDefinition.FkNotifyAccount.Value);
        }

        if (cardDefinition.FkNotifyAuthorization.HasValue)
        {
            recipients.AddNotNull(this.CmsAccountHelper.GetAccountIDsExactAuthorization(entityHelper, cardDefinition.FkNotifyAuthorization.Value));
        }

        // A definition that targets a message thread always throws here, even if it also names
        // accounts.
        if (cardDefinition.FkNotifyMsgThread.HasValue)
        {
            throw new NotImplementedException("Msg thread card notifications is not implemented");
        }

        return recipients.Distinct().ToList();
    }

    public virtual void AddCard<T>(string title, string message, string url) where T : class
    {
        using (var helper = EntityHelper.Create())
        {
            this.AddCard<T>(helper, null, title, message, url, null);
        }
    }

    public virtual void AddCard<T>(uint? fkRelated, string title, string message, string url) where T : class
    {
        using (var helper = EntityHelper.Create())
        {
            this.AddCard<T>(helper, fkRelated, title, message, url, null);
        }
    }

    public virtual void AddCard<T>(EntityHelper entityHelper, string title,
                                        string message, string url) where T : class
    {
        this.AddCard<T>(entityHelper, null, title, message, url, null);
    }

    public virtual void AddCard<T>(EntityHelper entityHelper, string title, string message, string url,
                                        int quantity) where T : class
    {
        this.AddCard<T>(entityHelper, null, title, message, url, quantity);
    }

    public virtual void AddCard<T>(EntityHelper entityHelper, uint? fkRelated, string title, string message) where T : class
    {
        this.AddCard<T>(entityHelper, fkRelated, title, message, null, null);
    }

    public virtual void AddCard<T>(EntityHelper entityHelper, uint? fkRelated, string title, string message, string url, int? quantity) where T : class
    {
        this.AddCard<T>(entityHelper, fkRelated, title, message, url, quantity, null);
    }

    /// <summary>
    /// True when a card of this definition already has the same quantity and hash. A null quantity
    /// or null hash matches a card stored without one.
    /// </summary>
    protected virtual bool CardQuantityExistingHash(EntityHelper entityHelper, CardsDefinitionEntity cardDefinition, int? quantity, string hash)
    {
        return entityHelper.FetchEntity<CardsEntity>(new Query().SetTable(CardsFields.Table)
                                                                .AddCondition(CardsFields.FkCmsCardsDefinition == cardDefinition.Id & CardsFields.Quantity == quantity &
                                                                              CardsFields.UpdateHash == hash)
                                                                .AddOrder(CardsFields.DateCreated, OrderByDirection.Descending)).Exists();
    }

    /// <summary>
    /// Adds a card and replaces older open notifications of the same type, or of the same type and
    /// related item. When a quantity or hash is given and both equal an existing card, nothing is
    /// changed.
    /// </summary>
    public virtual void AddCard<T>(EntityHelper entityHelper, uint? fkRelated, string title, string message, string url, int? quantity, object updateHash) where T : class
    {
        // The hash is normalized against the UpdateHash field, so it fits the column that the
        // duplicate check compares.
        var hash = updateHash?.ToString().NormalizeResponse(CardsFields.UpdateHash);
        // A fkRelated value requests an Item definition and its absence a General one, but only
        // when the definition is created here. An existing definition keeps its stored Relates.
        var cardDefinition = GetOrCreateCardDefinition<T>(entityHelper, fkRelated.HasValue ? CardsDefinitionRelates.Item : CardsDefinitionRelates.General);
        if (!cardDefinition.Exists())
        {
            throw new Exception($"Card definition '{typeof(T)}' does not exist");
        }

        // Check if the same hash exists for the card; a card with neither quantity nor hash is always added
        if ((quantity.HasValue || hash != null) && CardQuantityExistingHash(entityHelper, cardDefinition, quantity, hash))
        {
            return;
        }

        // Delete existing notifications and close the card
        switch (cardDefinition.Relates ?? CardsDefinitionRelates.General)
        {
            default:
            case CardsDefinitionRelates.General:
                DeleteExistingOpenNotifications(entityHelper, cardDefinition);
                break;

            case CardsDefinitionRelates.Item:
                // A definition stored as Item still requires a related id, even when it was
                // created earlier for another caller.
                if (!fkRelated.HasValue)
                {
                    throw new Exception("Adding a card to a related item without a reference id is not allowed");
                }

                DeleteExistingOpenNotifications(entityHelper, cardDefinition, fkRelated.Value);
                break;
        }

        // Check max url length
        if (!string.IsNullOrEmpty(url) && url.Length > 150)
        {
            throw new Exception($"Url is to long for the card!");    
        }
        
        // Add new Card to table
        var card = new CardsEntity()
                        {
                                FkCmsCardsDefinition = cardDefinition.Id,
                                Title                = title.Max(CardsFields.Title),
                                Message              = message.Max(CardsFields.Message),
                                ActionPath           = url,
                                FkRelatedItem        = fkRelated,
                                DateCreated          = DateTime.Now,
                                Quantity             = quantity,
                                UpdateHash           = hash,
                        };
        // The card must be saved first so that card.Id exists for the notification rows.
        card.Save(entityHelper);

        // Create notifications
        var accountIds = GetRecipients(entityHelper, cardDefinition);
        // With no recipients the card is still stored, but nobody sees it.
        if (!accountIds.IsEmpty())
        {
            CreateNotifications(entityHelper, card, accountIds.Distinct().ToList());
        }
    }

    protected virtual void CreateNotifications(EntityHelper entityHelper, CardsEntity card, List<uint> accounts)
    {
        if (accounts.IsEmpty())
        {
            return;
        }

        foreach (var account in accounts)
        {
            CreateNotifications(entityHelper, card, account);
        }
    }

    protected virtual void CreateNotifications(EntityHelper entityHelper, CardsEntity card, uint fkAccount)
    {
        new CardsNotificationEntity
        {
            FkCmsCards = card.Id,
            FkCmsAccount = fkAccount,
            DateCreated = DateTime.Now,
            DateModified = DateTime.Now,
        }.Save(entityHelper);
    }

    /// <summary>
    /// This closes open notifications of every card of the definition, whatever the related item.
    /// It sets DateRemoved and leaves the rows for Cleanup.
    /// </summary>
    public virtual void DeleteExistingOpenNotifications(EntityHelper entityHelper, CardsDefinitionEntity cardDefinition)
    {
        var fkCards = entityHelper.FetchListSingleField<uint>(CardsFields.Id, CardsFields.FkCmsCardsDefinition == cardDefinition.Id);
        entityHelper.UpdateDirect<CardsNotificationEntity>(new CardsNotificationEntity()
                                                           {
                                                                   DateRemoved = DateTime.Now,
                                                           },
                                                           new Query().SetTable(CardsNotificationFields.Table).AddCondition(
                                                                   CardsNotificationFields.DateDeclined == null &
                                                                   CardsNotificationFields.DateRemoved == null & CardsNotificationFields.FkCmsCards == fkCards));
    }

    public virtual void DeleteExistingOpenNotifications<T>(EntityHelper entityHelper, uint? fkRelated) where T : class
    {
        var cardDefinition = GetCardDefinition<T>(entityHelper);
        if (cardDefinition.Exists())
        {
            DeleteExistingOpenNotifications(entityHelper, cardDefinition, fkRelated);
        }
    }

    /// <summary>
    /// For Item definitions only the cards of fkRelated are matched. A null fkRelated compared with
    /// == depends on how the query layer treats null.
    /// </summary>
    public virtual void DeleteExistingOpenNotifications(EntityHelper entityHelper, CardsDefinitionEntity cardDefinition, uint? fkRelated)
    {
        List<uint> fkCards;
        switch (cardDefinition.Relates ?? CardsDefinitionRelates.General)
        {
            default:
            case CardsDefinitionRelates.General:
                fkCards = entityHelper.FetchListSingleField<uint>(CardsFields.Id, CardsFields.FkCmsCardsDefinition == cardDefinition.Id);
                break;

            case CardsDefinitionRelates.Item:
                fkCards = entityHelper.FetchListSingleField<uint>(CardsFields.Id, CardsFields.FkCmsCardsDefinition == cardDefinition.Id
                                                                                  & CardsFields.FkRelatedItem == fkRelated);
                break;
        }

        // The method returns early on an empty id list, so no IN-style condition is built with
        // zero values.
        if (fkCards.IsEmpty())
        {
            return;
        }

        entityHelper.UpdateDirect<CardsNotificationEntity>(new CardsNotificationEntity()
                                                           {
                                                                   DateRemoved = DateTime.Now,
                                                           },
                                                           new Query().SetTable(CardsNotificationFields.Table).AddCondition(
                                                                   CardsNotificationFields.DateDeclined == null &
                                                                   CardsNotificationFields.DateRemoved == null & CardsNotificationFields.FkCmsCards == fkCards));
    }

    /// <summary>
    /// Ids of valid cards that still have at least one unread, undeclined and unremoved
    /// notification. A card joined to several such notifications can appear more than once.
    /// </summary>
    public virtual List<uint> GetExistingCardIds<T>(EntityHelper entityHelper) where T : class
    {
        var cardDefinition = GetCardDefinition<T>(entityHelper);
        // FetchEntity appears to return an entity whose Exists() is checked elsewhere, so this
        // null test may never be true.
        if (cardDefinition == null)
        {
            return null;
        }

        return entityHelper.FetchListSingleField<uint>(CardsFields.Id, new Query()
                                                                               .SetTable(CardsFields.Table)
                                                                               .AddJoin(CardsFields.Relations.Definition)
                                                                               .AddJoin(CardsFields.Relations.Notifications)
                                                                               .AddCondition(CardsDefinitionFields.Id == cardDefinition.Id)
                                                                               .AddCondition(CardsFields.DateValidTill == null |
                                                                                             CardsFields.DateValidTill > DateTime.Now)
                                                                               .AddCondition(
                                                                                             CardsNotificationFields.DateDeclined == null &
                                                                                             CardsNotificationFields.DateRead == null &
                                                                                             CardsNotificationFields.DateRemoved == null));
    }

    /// <summary>
    /// Same as above, limited to one quantity value.
    /// </summary>
    public virtual List<uint> GetExistingCardIds<T>(EntityHelper entityHelper, int quantity) where T : class
    {
        var cardDefinition = GetCardDefinition<T>(entityHelper);
        if (cardDefinition == null)
        {
            return null;
        }

        return entityHelper.FetchListSingleField<uint>(CardsFields.Id, new Query()
                                                                               .SetTable(CardsFields.Table)
                                                                               .AddJoin(CardsFields.Relations.Definition)
                                                                               .AddJoin(CardsFields.Relations.Notifications)
                                                                               .AddCondition(CardsDefinitionFields.Id == cardDefinition.Id)
                                                                               .AddCondition(CardsFields.DateValidTill == null |
                                                                                             CardsFields.DateValidTill > DateTime.Now)
                                                                               .AddCondition(
                                                                                             CardsNotificationFields.DateDeclined == null &
                                                                                             CardsNotificationFields.DateRead == null &
                                                                                             CardsNotificationFields.DateRemoved == null)
                                                                               .AddCondition(CardsFields.Quantity == quantity));
    }

    /// <summary>
    /// Related item ids of valid cards for Item definitions, or null for other definitions. The
    /// notification state is not filtered here.
    /// </summary>
    public virtual List<uint> GetExistingRelatedIds<T>(EntityHelper entityHelper) where T : class
    {
        var cardDefinition = GetCardDefinition<T>(entityHelper);
        if (cardDefinition is not { Relates: CardsDefinitionRelates.Item })
        {
            return null;
        }

        return entityHelper.FetchListSingleField<uint>(CardsFields.FkRelatedItem, new Query()
                                                                                           .SetTable(CardsFields.Table)
                                                                                           .AddJoin(CardsFields.Relations.Definition)
                                                                                           .AddJoin(CardsFields.Relations.Notifications)
                                                                                           .AddCondition(CardsDefinitionFields.Id ==
                                                                                                         cardDefinition.Id)
                                                                                           .AddCondition(CardsFields.DateValidTill == null
                                                                                                         | CardsFields.DateValidTill >
                                                                                                         DateTime.Now));
    }

    /// <summary>
    /// Overview contains
    /// card;
    /// - title 
    /// - message 
    /// - action url (null possible)
    /// </summary>
    public virtual List<CardModel> GetOverview(CmsRequestContext requestContext, iPagerModel pager)
    {
        using var helper = EntityHelper.Create();
        var result = GetOverview(helper, requestContext, pager);
        if (!result.IsEmpty())
        {
            var url = requestContext.GetService<IUrlHelper>();
            foreach (var card in result)
            {
                card.ActionPath = url.Content(card.ActionPath);
            }
        }

        return result;
    }

    /// <summary>
    /// Overview contains
    /// card;
    /// - title 
    /// - message 
    /// - action url (null possible)
    /// </summary>
    public virtual List<CardModel> GetOverview(EntityHelper helper, CmsRequestContext requestContext, iPagerModel pager)
    {
        var mapping = EntityProjectorMapping<CardModel>.CreateFromModel();
        return helper.FetchProjection(
                                            mapping,
                                            new Query().SetTable(CardsFields.Table)
                                                       .AddJoin(CardsFields.Relations.Notifications)
                                                       .AddCondition(CardsNotificationFields.FkCmsAccount == requestContext.Account.Id &
                                                                     CardsNotificationFields.DateDeclined == null &
                                                                     CardsNotificationFields.DateRead == null & CardsNotificationFields.DateRemoved == null &
                                                                     (CardsFields.DateValidTill == null | CardsFields.DateValidTill > DateTime.Now))
                                                       .AddOrder(CardsNotificationFields.DateCreated, OrderByDirection.Descending)
                                                       .AddGroup(CardsNotificationFields.Id)
                                                       .AddGroup(CardsNotificationFields.DateCreated)
                                                       .AddField(mapping.Fields()), pager);
    }

    /// <summary>
    /// Counts the same open, valid notifications as the overview, without paging.
    /// </summary>
    public virtual int GetNotificationCount(EntityHelper entityHelper, CmsRequestContext requestContext)
    {
        return entityHelper.Count(new Query()
                                          .SetTable(CardsFields.Table)
                                          .AddJoin(CardsFields.Relations.Notifications)
                                          .AddCondition(CardsNotificationFields.FkCmsAccount == requestContext.Account.Id &
                                                        CardsNotificationFields.DateDeclined == null &
                                                        CardsNotificationFields.DateRead == null &
                                                        CardsNotificationFields.DateRemoved == null &
                                                        (CardsFields.DateValidTill == null | CardsFields.DateValidTill > DateTime.Now)));
    }

    public virtual bool Decline(CmsRequestContext requestContext, CardModel model)
    {
        using (var helper = EntityHelper.Create())
        {
            return Decline(helper, requestContext, model);
        }
    }

    /// <summary>
    /// Marks only the caller's own open notification as declined, so an id belonging to another
    /// account changes nothing. Returns false when no row matched, including when it was already
    /// closed.
    /// </summary>
    public virtual bool Decline(EntityHelper helper, CmsRequestContext requestContext, CardModel model)
    {
        var rows = helper.UpdateDirect<CardsNotificationEntity>(new CardsNotificationEntity()
                                                           {
                                                               DateDeclined = DateTime.Now,
                                                               DateModified = DateTime.Now,
                                                           },
                                                           CardsNotificationFields.Id == model.Id &
                                                           CardsNotificationFields.FkCmsAccount == requestContext.Account.Id &
                                                           CardsNotificationFields.DateDeclined == null & CardsNotificationFields.DateRead == null &
                                                           CardsNotificationFields.DateRemoved == null);
        return rows > 0;
    }

    /// <summary>
    /// Deletes closed notifications, then cards left without notifications, in one transaction with
    /// an extra-long timeout.
    /// </summary>
    public virtual void Cleanup(CmsRequestContext requestContext)
    {
        using var helper = EntityHelper.Create();
        helper.CommandTimeout = QueryCommandTimeout.ExtraLong;
        helper.Transaction();

        // Remove closed notifications
        {
            var query = new Query().SetTable(CardsNotificationFields.Table)
                                   .AddCondition(CardsNotificationFields.DateDeclined != null 
                                                 | CardsNotificationFields.DateRemoved != null
                                                 | CardsNotificationFields.DateRead != null);
            helper.DeleteEntities<CardsNotificationEntity>(query);
        }

        // Remove closed cards
        {
            var aggregate = CardsNotificationFields.Id.Aggregation(FieldAggregation.Count);
            // A left join keeps cards that have no notification, and those are the ones with a
            // count of 0. Grouping also by notification id splits the count per row.
            var fkCards = helper.FetchListSingleField<uint>(CardsFields.Id, new Query().SetTable(CardsFields.Table)
                                                                                    .AddJoin(CardsFields.Relations.Notifications, JoinType.Left)
                                                                                    .AddGroup(CardsFields.Id)
                                                                                    .AddGroup(CardsNotificationFields.Id)
                                                                                    .AddHaving(new Condition(aggregate, ConditionType.Eq, 0)));
            if (!fkCards.IsEmpty())
            {
                // Deletion runs in batches of 50 ids, which keeps each delete condition small. For
                // example, 120 ids take 3 statements.
                foreach (var idsErasure in fkCards.Paged(50))
                {
                    var query = new Query().SetTable(CardsFields.Table).AddCondition(CardsFields.Id == idsErasure);
                    helper.DeleteEntities<CardsEntity>(query);
                }
            }
        }

        // Commit never to rollback!
        helper.Commit();
    }
}
