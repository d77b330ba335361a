using QuaraNo.Cms.Cards.Entities;

namespace QuaraNo.Cms.Cards;

/// <summary>
/// One open notification as shown to a user. Id is the notification id, and the other fields come
/// from the card.
/// </summary>
public class CardModel
{

    [CardsNotificationField(CardsNotificationFieldIndex.Id)]
    public uint? Id { get; set; }

    [CardsField(CardsFieldIndex.Title)]
    public string Title { get; set; }

    [CardsField(CardsFieldIndex.Message)]
    public string Message { get; set; }

    [CardsField(CardsFieldIndex.ActionPath)]
    public string ActionPath { get; set; }
}
