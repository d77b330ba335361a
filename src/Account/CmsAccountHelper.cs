/*
 * Loads, saves and checks CMS accounts through the ORM. Reads join each account to its domains and
 * authorizations and let the projector fold the rows into CmsAccountModel objects. Saves run under
 * a per-account lock and sync the name, email, flags, avatar file, domain links and authorization
 * links. They also record a mutation when anything changed. Login support covers status checks,
 * failed-login counters, sign-in dates and password hashing, and the failed-login counters are
 * updated directly in SQL rather than through a loaded entity. The avatar always lives at a fixed
 * path built from the account id.
 */
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Threading;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Cms.TrackMutations;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms.Account;

public class CmsAccountHelper
{
	public readonly AccountPasswordHelper AccountPasswordHelper;
	public readonly ApplicationLogging ApplicationLogging;
	public readonly RandomHelper RandomHelper;
	public readonly CmsSettingsHelper CmsSettingsHelper;
	public readonly IAccountMutationHandler AccountEntityMutationHandler;
	public readonly CmsApplicationInfo ApplicationInfo;
	/// <summary>
	/// Keyed by account id. It serializes SaveAccountDetails and Set2Fa so two writers never sync
	/// the same account's rows at the same time.
	/// </summary>
	public readonly ILock<AccountEntity, uint> Locker;

	/// <summary>
	/// The file name of every stored avatar; ExpectedAvatarFile puts it under a folder named after
	/// the account id.
	/// </summary>
	public const string ExpectedAvatarFilename = "avatar.jpg";

	public CmsAccountHelper(
		AccountPasswordHelper accountPasswordHelper,
		ApplicationLogging applicationLogging,
		RandomHelper randomHelper,
		CmsSettingsHelper cmsSettingsHelper,
		IAccountMutationHandler accountEntityMutationHandler,
		CmsApplicationInfo applicationInfo,
		ILock<AccountEntity, uint> locker)
	{
		this.AccountPasswordHelper = accountPasswordHelper;
		this.ApplicationLogging = applicationLogging;
		this.RandomHelper = randomHelper;
		this.CmsSettingsHelper = cmsSettingsHelper;
		this.AccountEntityMutationHandler = accountEntityMutationHandler;
		this.ApplicationInfo = applicationInfo;
		this.Locker = locker;
	}

	#region  GetAccount,GetAccountByEmail,GetAccountsWithAuthorization,GetAccounts

	/// <summary>
	/// Opens its own EntityHelper, which is disposed when the list is returned.
	/// </summary>
	public virtual List<CmsAccountModel> GetAccounts(uint? fkDomain, bool activeOnly, List<uint> exactAuthorisations)
	{
		using (EntityHelper entityHelper = EntityHelper.Create())
		{
			return this.GetAccounts(entityHelper, fkDomain, activeOnly, exactAuthorisations);
		}
	}
	/// <summary>
	/// Left joins keep accounts that have no domain or no authorization. An authorization row is
	/// joined only when it belongs to the same domain as the joined domain row, so authorizations
	/// from other domains never mix in. A null fkDomain, false activeOnly and a null or empty list
	/// each leave their filter out.
	/// </summary>
	public virtual List<CmsAccountModel> GetAccounts(EntityHelper entityHelper, uint? fkDomain, bool activeOnly, List<uint> exactAuthorisations)
	{
		EntityProjector<CmsAccountModel> projector = EntityProjector<CmsAccountModel>.CreateFromModel();
		Query query = new Query()
			.SetTable(AccountFields.Table)
			.AddJoin(AccountFields.Relation.AccountDomain, JoinType.Left)
			.AddJoin(AccountDomainFields.Relations.Domain, JoinType.Left)
			.AddJoin(AccountFields.Relation.AccountAuthorization, JoinType.Left)
			.AddJoin(AuthorizationFields.Table, JoinType.Left, AccountAuthorizationFields.FkAuthentication == AuthorizationFields.Id & DomainFields.Id == AuthorizationFields.FkDomain)
			.AddJoin(DomainAuthorizationRolesFields.Table, JoinType.Left, AccountAuthorizationFields.Id == DomainAuthorizationRolesFields.FkAuthorization & DomainAuthorizationRolesFields.FkDomain == DomainFields.Id)
			.AddGroupingAndFields(projector);

		if (fkDomain != null)
		{
			query.AddCondition(DomainFields.Id == fkDomain);
		}
		if (activeOnly)
		{
			query.AddCondition(AccountFields.IsActive == true);
		}
		if (exactAuthorisations != null && !exactAuthorisations.IsEmpty())
		{
			// Compares the authorization id against the whole list, so an account matches if it
			// has any of the listed authorizations.
			query.AddCondition(AuthorizationFields.Id == exactAuthorisations);
		}

		return projector.Merge(entityHelper, query);
	}

	public virtual CmsAccountModel? GetActiveAccountById(EntityHelper entityhelper, IDomainEntity domain, uint fkAccount)
	{
		return this.GetAccount(entityhelper, domain?.Id, fkAccount, true);
	}


	public virtual CmsAccountModel? GetAccountById(EntityHelper entityhelper, CmsRequestContext requestContext, uint fkAccount)
	{
		return this.GetAccount(entityhelper, requestContext.Domain?.Id, fkAccount, false);
	}

	public virtual CmsAccountModel? GetAccountById(EntityHelper entityhelper, IDomainEntity? domain, uint fkAccount)
	{
		return this.GetAccount(entityhelper, domain?.Id, fkAccount, false);
	}

	public virtual CmsAccountModel? GetAccount(AccountEntity accountEntity)
	{
		using (EntityHelper entityHelper = EntityHelper.Create())
		{
			return this.GetAccount(entityHelper, accountEntity);
		}

	}

	public virtual CmsAccountModel? GetAccount(EntityHelper entityHelper, AccountEntity accountEntity)
	{
		return GetAccount(entityHelper, accountEntity.Id);
	}

	/// <summary>
	/// Throws when the context has no account id. No active filter is applied, but the lookup is
	/// limited to the context's domain when one is set.
	/// </summary>
	public virtual CmsAccountModel GetAccount(EntityHelper entityHelper, CmsRequestContext requestContext)
	{
		if (requestContext?.Account?.Id == null)
		{
			throw new Exception("No account available");
		}
		return this.GetAccount(entityHelper, requestContext.Domain?.Id, requestContext.Account.Id.Value, false)!;
	}

	public virtual CmsAccountModel? GetAccount(EntityHelper entityHelper, uint fkDomain, uint fkAccount)
	{
		return this.GetAccount(entityHelper, fkDomain, fkAccount, false);
	}
	public virtual CmsAccountModel? GetAccount(EntityHelper entityHelper, uint fkAccount)
	{
		return this.GetAccount(entityHelper, null, fkAccount, false);
	}

	/// <summary>
	/// Every lookup by id ends here. A null fkDomain searches all domains. FirstOrDefault returns
	/// null when the account is missing, outside the domain or inactive with activeOnly set.
	/// </summary>
	public virtual CmsAccountModel? GetAccount(EntityHelper entityHelper, uint? fkDomain, uint fkAccount, bool activeOnly)
	{
		EntityProjector<CmsAccountModel> projector = EntityProjector<CmsAccountModel>.CreateFromModel();
		Query query = new Query()
			.SetTable(AccountFields.Table)
			.AddJoin(AccountFields.Relation.AccountDomain, JoinType.Left)
			.AddJoin(AccountDomainFields.Relations.Domain, JoinType.Left)
			.AddJoin(AccountFields.Relation.AccountAuthorization, JoinType.Left)
			.AddJoin(AuthorizationFields.Table, JoinType.Left, AccountAuthorizationFields.FkAuthentication == AuthorizationFields.Id & DomainFields.Id == AuthorizationFields.FkDomain)
			.AddJoin(DomainAuthorizationRolesFields.Table, JoinType.Left, AccountAuthorizationFields.Id == DomainAuthorizationRolesFields.FkAuthorization & DomainAuthorizationRolesFields.FkDomain == DomainFields.Id)
			.AddCondition(AccountFields.Id == fkAccount)
			.AddGroupingAndFields(projector);

		if (fkDomain != null)
		{
			query.AddCondition(DomainFields.Id == fkDomain);
		}
		if (activeOnly)
		{
			query.AddCondition(AccountFields.IsActive == true);
		}
		return projector.Merge(entityHelper, query).FirstOrDefault();
	}

	public virtual CmsAccountModel? GetAccountByEmail(EntityHelper entityHelper, IDomainEntity? domain, string email)
	{
		return this.GetAccountByEmail(entityHelper, domain?.Id, email);
	}

	public virtual CmsAccountModel? GetAccountByEmail(EntityHelper entityHelper, uint? fkDomain, string email)
	{
		return this.GetAccountByEmail(entityHelper, fkDomain, email, false);
	}

	/// <summary>
	/// Only active accounts are returned. The account must either be linked to the given domain or
	/// have no domain row at all, so accounts without a domain are found from every domain.
	/// </summary>
	public virtual CmsAccountModel? GetAccountByEmail(EntityHelper entityHelper, uint? fkDomain, string email, bool primaryEmailOnly)
	{
		// The slimmed value is written back into email before the empty check, so the query uses
		// that form and a blank address throws.
		if (string.IsNullOrEmpty(email = email.Slim()))
		{
			throw new Exception("Email is missing");
		}

		EntityProjector<CmsAccountModel> projector = EntityProjector<CmsAccountModel>.CreateFromModel();
		Query query = new Query()
			.SetTable(AccountFields.Table)
			.AddJoin(AccountFields.Relation.AccountDomain, JoinType.Left)
			.AddJoin(AccountDomainFields.Relations.Domain, JoinType.Left)
			.AddJoin(AccountFields.Relation.Email, JoinType.Left)
			.AddJoin(AccountFields.Relation.AccountAuthorization, JoinType.Left)
			.AddJoin(DomainAuthorizationRolesFields.Table, JoinType.Left, AccountAuthorizationFields.Id == DomainAuthorizationRolesFields.FkAuthorization)
			.AddJoin(AuthorizationFields.Table, JoinType.Left, AccountAuthorizationFields.FkAuthentication == AuthorizationFields.Id & DomainFields.Id == AuthorizationFields.FkDomain)
			.AddCondition(AccountFields.IsActive == true)
			.AddGroupingAndFields(projector);
		if (primaryEmailOnly)
		{
			query.AddCondition(AccountFields.Email == email & (DomainFields.Id == fkDomain | DomainFields.Id == null));
		}
		else
		{
			// Because & binds tighter than |, the VerifiedOn check applies only to the extra
			// e-mail table. A primary address matches as is, while an extra address must have been
			// verified.
			query.AddCondition((AccountFields.Email == email | AccountEmailFields.Email == email & AccountEmailFields.VerifiedOn != null) & (DomainFields.Id == fkDomain | DomainFields.Id == null));
		}
		return projector.Merge(entityHelper, query).FirstOrDefault();
	}

	public virtual CmsAccountModel? GetAccountByPrimaryEmail(EntityHelper entityHelper, CmsRequestContext requestContext, string email)
	{
		return this.GetAccountByEmail(entityHelper, requestContext.Domain?.Id, email, true);
	}

	public virtual CmsAccountModel? GetAccountByPrimaryEmail(EntityHelper entityHelper, IDomainEntity? domain, string email)
	{
		return GetAccountByEmail(entityHelper, domain?.Id, email, true);
	}

	#endregion

	#region "Save" and its details

	public virtual CmsAccountModel GetDetails(CmsRequestContext requestContext, CmsAccountModel? account)
	{
		if (account == null)
		{
			throw new ArgumentNullException();
		}

		return GetDetails(requestContext, account.Id);
	}
	public virtual CmsAccountModel GetDetails(CmsRequestContext requestContext, uint? fkAccount)
	{
		using (EntityHelper entityHelper = EntityHelper.Create())
		{
			return this.GetDetails(entityHelper, requestContext, fkAccount);
		}
	}

	/// <summary>
	/// Loads the account with no domain or active filter, then fills in its avatar. The
	/// null-forgiving operator assumes the id exists.
	/// </summary>
	public virtual CmsAccountModel GetDetails(EntityHelper entityHelper, CmsRequestContext requestContext, uint? fkAccount)
	{
		if (!fkAccount.HasValue)
		{
			throw new ArgumentNullException(nameof(fkAccount));
		}

		CmsAccountModel account = this.GetAccount(entityHelper, null, fkAccount.Value, false)!;
		this.SetAccountAvatar(requestContext, account);
		return account;
	}

	/// <summary>
	/// Mutates and returns the same model. If the database flag is set but the file is gone from
	/// disk, the else branch clears HasAvatar, so callers always see a flag that matches the disk.
	/// </summary>
	protected virtual CmsAccountModel SetAccountAvatar(CmsRequestContext requestContext, CmsAccountModel account)
	{
		FileInfo? avatarFile;
		if (account.HasAvatar == true && (avatarFile = this.ExpectedAvatarFile(account)) != null && avatarFile.Exists)
		{
			FileType filetype = QuaraNo.Common.Mimetypes.Image.Jpg;
			var url = requestContext.UrlHelper();
			int size = this.CmsSettingsHelper.DefaultAvatarSize;

			// The thumbnail is a fit into a square of DefaultAvatarSize on both sides. Its path is
			// turned into a URL and reused as the Thumbnail of the Avatar model.
			var thumb = avatarFile.Thumbnail(filetype, ThumbnailScaling.Fit, size, size);

			account.AvatarVirtualPath = url.Content(thumb);
			account.Avatar = new TemporaryUploadedFileModel()
			{
				Mimetype = filetype.Mimetype,
				filetype = filetype,
				File = avatarFile,
				Thumbnail = account.AvatarVirtualPath
			};
		}
		else
		{
			account.Avatar = null;
			account.AvatarVirtualPath = null;
			account.HasAvatar = false;
		}

		return account;
	}



	/// <summary>
	/// Lets a user change only their own name and avatar, inside a transaction of its own. Because
	/// a transaction is open, SyncAvatarFile defers writing the file until just before commit.
	/// </summary>
	public virtual CmsAccountModel SaveAccountByUser(CmsRequestContext requestContext, CmsAccountModel model)
	{
		int changes = 0;

		using (EntityHelper entityHelper = EntityHelper.Create())
		{
			entityHelper.Transaction();

			AccountEntity? accountEntity = entityHelper.FetchEntity<AccountEntity>(AccountFields.Id == model.Id) ?? throw new Exception("Invalid account");
			accountEntity.SetValue(AccountFields.Name, model.Name);
			// Only the name has been set at this point, so IsDirty here means the name changed.
			if (accountEntity.IsDirty)
			{
				changes++;
			}

			if (this.SyncAvatar(requestContext, entityHelper, accountEntity, model.Avatar))
			{
				changes++;
			}
			

			// DateModified and the mutation are written only when the name or the avatar changed.
			// The mutation is always an update, since this path never creates accounts.
			if (changes > 0)
			{
				accountEntity.DateModified = DateTime.Now;
				accountEntity.Save(entityHelper);

				this.SetMutation(requestContext, entityHelper, false, accountEntity.Id);
			}

			entityHelper.Commit();

			// The account is reloaded after the commit so the returned model, avatar included,
			// reflects what was stored.
			return this.GetDetails(entityHelper, requestContext, accountEntity.Id);
		}
	}


	public virtual CmsAccountModel SaveAccount(CmsRequestContext requestContext, CmsAccountModel model)
	{
		using (EntityHelper entityHelper = EntityHelper.Create())
		{
			return this.SaveAccount(entityHelper, requestContext, model);
		}
	}
	/// <summary>
	/// A transaction is started only if the caller has none open. The commit happens only for a
	/// transaction this method began, so a caller's outer transaction stays under the caller's
	/// control.
	/// </summary>
	public virtual CmsAccountModel SaveAccount(EntityHelper entityHelper, CmsRequestContext requestContext, CmsAccountModel model)
	{
		EntityHelper.EntityHelperTransAction? trans = !entityHelper.InTransaction
			? entityHelper.Transaction()
			: null;
		uint fkAccount = this.SaveAccountDetails(entityHelper, requestContext, model);
		if (trans != null)
		{
			entityHelper.Commit();
		}
		return this.GetDetails(entityHelper, requestContext, fkAccount);
	}

	/// <summary>
	/// The lock key is the model id, or 0 for a new account, so all concurrent creations share one
	/// key. fkAccount is assigned inside the callback, and the Value read assumes the callback ran.
	/// </summary>
	public virtual uint SaveAccountDetails(EntityHelper entityHelper, CmsRequestContext requestContext, CmsAccountModel model)
	{
		uint? fkAccount = null;

		this.Locker.DefaultWaitForLock(model.Id.GetValueOrDefault(), cancellationToken =>
		{
			fkAccount = this.SaveAccountDetailsLocked(entityHelper, requestContext, model);
		});

		return fkAccount!.Value;
	}

	/// <summary>
	/// Fetches the account or builds a new local one, then applies the model's fields. Avatar,
	/// domain and authorization syncing follow, and any change is recorded as a mutation.
	/// </summary>
	protected virtual uint SaveAccountDetailsLocked(EntityHelper entityHelper, CmsRequestContext requestContext, CmsAccountModel model)
	{
		int changes = 0;

		AccountEntity? accountEntity = entityHelper.FetchEntity<AccountEntity>(AccountFields.Id == model.Id) ?? new AccountEntity()
		{
			DateCreated = DateTime.Now,
			Origin = eAccountOrigin.Local
		};
		// Read before the first Save so that a new account is still recorded as an insert in
		// SetMutation.
		bool isNew = accountEntity.IsNew;

		accountEntity.SetValue(AccountFields.Name, model.Name);
		accountEntity.SetValue(AccountFields.Email, model.Email.Slim());
		// A null IsActive or PasswordChange on the model becomes false rather than keeping the
		// stored value.
		accountEntity.IsActive = model.IsActive.GetValueOrDefault();
		accountEntity.PasswordChange = model.PasswordChange.GetValueOrDefault();

		// Saving here, before the sync steps, lets them use accountEntity.Id as the foreign key
		// when the account is new.
		if (accountEntity.IsDirty)
		{
			accountEntity.DateModified = DateTime.Now;
			accountEntity.Save(entityHelper);
			changes++;
		}

		if (this.SyncAvatar(requestContext, entityHelper, accountEntity, model.Avatar))
		{
			changes++;
		}

		if (this.SyncDomains(entityHelper, accountEntity, model))
		{
			changes++;
		}
		if (this.SyncAuthorizations(entityHelper, accountEntity, model))
		{
			changes++;
		}


		if (changes > 0)
		{
			this.SetMutation(requestContext, entityHelper, isNew, accountEntity.Id);

			// SyncAvatar may have changed HasAvatar or DateModified after the first save, so a
			// second save stores them.
			if (accountEntity.IsDirty)
			{
				accountEntity.DateModified = DateTime.Now;
				accountEntity.Save(entityHelper);
			}
		}

		return accountEntity.Id;
	}

	/// <summary>
	/// Makes the account's domain links match model.Domains. Entries with no FkDomain are skipped
	/// and duplicates are grouped to one. Example: linked {1,2} with model {2,3,3} keeps 2, creates
	/// 3, deletes 1 and returns true.
	/// </summary>
	protected virtual bool SyncDomains(EntityHelper entityHelper, AccountEntity accountEntity, CmsAccountModel model)
	{
		int changes = 0;
		List<AccountDomainEntity> linkedDomains = entityHelper.FetchCollection<AccountDomainEntity>(AccountDomainFields.FkAccount == accountEntity.Id);
		List<AccountDomainEntity> usedDomains = new List<AccountDomainEntity>();

		if (!model.Domains.IsEmpty())
		{
			foreach (var domain in model.Domains
				.Where(d => d.FkDomain != null)
				.GroupBy(d => d.FkDomain!.Value))
			{
				var accountDomain = linkedDomains.FirstOrDefault(d => d.FkDomain == domain.Key);
				if (accountDomain == null)
				{
					accountDomain = new AccountDomainEntity()
					{
						FkDomain = domain.Key,
						FkAccount = accountEntity.Id
					};
				}
				// An existing link that already matches is not dirty and is not saved. Only new
				// links count as changes here.
				if (accountDomain.IsDirty)
				{
					accountDomain.Save(entityHelper);
					changes++;
				}
				usedDomains.Add(accountDomain);
			}
		}

		// usedDomains holds the same instances fetched into linkedDomains, which is what Except
		// compares against, so only links absent from the model are deleted.
		foreach (AccountDomainEntity e in linkedDomains.Except(usedDomains))
		{
			entityHelper.Delete(e);
			changes++;
		}

		return changes > 0;
	}

	protected virtual void SetMutation(CmsRequestContext requestContext, EntityHelper entityHelper, bool isNew, uint fkAccount)
	{
		AccountEntityMutationHandler.AddMutation(requestContext, entityHelper, fkAccount, isNew ? TypeOfMutation.Insert : TypeOfMutation.Update);
	}

	/// <summary>
	/// Three cases decide the flag. An uploaded temp file that exists is stored and counts as a
	/// change. A model with a null TempFileKey keeps the flag true while the file is still on disk.
	/// Anything else, including no model or a key whose file is missing, clears the flag.
	/// </summary>
	protected virtual bool SyncAvatar(CmsRequestContext requestContext, EntityHelper entityHelper, AccountEntity accountEntity, TemporaryUploadedFileModel? fileModel)
	{
		int changes = 0;

		string? tmpFileKey = fileModel?.TempFileKey;
		FileInfo? updateFile = tmpFileKey != null && tmpFileKey.Length > 0
			? fileModel!.GetFileInfo(requestContext)
			: null;
		if (updateFile != null && updateFile.Exists)
		{
			accountEntity.HasAvatar = this.SyncAvatarFile(requestContext, entityHelper, accountEntity, updateFile);
			changes++;
		}
		else
		{
			if (fileModel != null && fileModel.TempFileKey == null && this.ExpectedAvatarFile(accountEntity).Exists)
			{
				// SetValue's result is counted as a change, so setting a flag to the value it
				// already holds returns false.
				if (accountEntity.SetValue(AccountFields.HasAvatar, true))
				{
					changes++;
				}
			}
			else
			{
				if (accountEntity.SetValue(AccountFields.HasAvatar, false))
				{
					changes++;
				}
			}
		}

		return changes > 0;
	}

	/// <summary>
	/// Inside a transaction the flag is set to true at once and the image is written in
	/// OnBeforeCommit. A rolled-back save therefore never writes the file. Outside a transaction
	/// the flag takes the result of the write. The method always returns true.
	/// </summary>
	protected virtual bool SyncAvatarFile(CmsRequestContext requestContext, EntityHelper entityHelper, AccountEntity accountEntity, FileInfo updateFile)
	{
		if (entityHelper.InTransaction)
		{
			accountEntity.HasAvatar = true;
			entityHelper.OnBeforeCommit += () => { this.SaveAvatarFile(accountEntity, updateFile); };
		}
		else
		{
			accountEntity.HasAvatar = this.SaveAvatarFile(accountEntity, updateFile);
		}

		accountEntity.DateModified = DateTime.Now;

		return true;
	}


	/// <summary>
	/// Example: an account with id 42 maps to AvatarPrivatePath/42/avatar.jpg. Each overload builds
	/// the same path from its own id.
	/// </summary>
	public virtual FileInfo ExpectedAvatarFile(iAccountModel account)
	{
		return PathHelpers.FileInfo(this.ApplicationInfo.AvatarPrivatePath, account.Id.ToString()!, ExpectedAvatarFilename);
	}
	public virtual FileInfo ExpectedAvatarFile(AccountEntity accountEntity)
	{
		return PathHelpers.FileInfo(this.ApplicationInfo.AvatarPrivatePath, accountEntity.Id.ToString()!, ExpectedAvatarFilename);
	}
	public virtual FileInfo ExpectedAvatarFile(CmsAccountModel accountModel)
	{
		return PathHelpers.FileInfo(this.ApplicationInfo.AvatarPrivatePath, accountModel.Id.ToString()!, ExpectedAvatarFilename);
	}

	/// <summary>
	/// Overwrites the account's avatar path with the upload, resized to fit a centered square of
	/// DefaultAvatarSize and saved as JPEG. It throws when the DirectoryExists check on the folder
	/// fails.
	/// </summary>
	protected virtual bool SaveAvatarFile(AccountEntity accountEntity, FileInfo avatarFile)
	{
		FileInfo destinationFile = this.ExpectedAvatarFile(accountEntity);
		int size = this.CmsSettingsHelper.DefaultAvatarSize;

		if (!destinationFile.DirectoryName!.DirectoryExists())
		{
			throw new Exception("Avatar directory doesnt exist and can't be created");
		}
		return avatarFile.ResizeAndSaveAs(destinationFile, QuaraNo.Common.Mimetypes.Image.Jpg, ThumbnailScaling.Fit, ImageGravity.Center, size, size);
	}

	/// <summary>
	/// Authorizations from all the model's domains are flattened and grouped by Id, so each
	/// authorization is linked once per account whatever domain lists it. Links the model no longer
	/// names are deleted, in the same way as SyncDomains.
	/// </summary>
	protected virtual bool SyncAuthorizations(EntityHelper entityHelper, AccountEntity account, CmsAccountModel model)
	{
		int changes = 0;
		List<AccountAuthorizationEntity> authEntities = entityHelper.FetchCollection<AccountAuthorizationEntity>(AccountAuthorizationFields.FkAccount == account.Id);
		List<AccountAuthorizationEntity> usedAuthEntities = new List<AccountAuthorizationEntity>();

		IEnumerable<CmsAccountDomainAuthentication>? authentications = model?.Domains?.Where(d => !d.Authorizations.IsEmpty()).SelectMany(d => d.Authorizations);
		if (!authentications.IsEmpty())
		{
			foreach (IGrouping<uint, CmsAccountDomainAuthentication> auth in authentications.Where(a => a.Id.HasValue).GroupBy(a => a.Id!.Value))
			{
				var autEntity = authEntities.FirstOrDefault(e => e.FkAuthentication == auth.Key);
				if (autEntity == null)
				{
					// New links get DateCreated. DateModified is set just before every save of a
					// dirty link.
					autEntity = new AccountAuthorizationEntity()
					{
						FkAcccount = account.Id,
						FkAuthentication = auth.Key,
						DateCreated = DateTime.Now
					};
				}
				if (autEntity.IsDirty)
				{
					autEntity.DateModified = DateTime.Now;
					autEntity.Save(entityHelper);
					changes++;
				}
				usedAuthEntities.Add(autEntity);
			}
		}

		foreach (AccountAuthorizationEntity e in authEntities.Except(usedAuthEntities))
		{
			entityHelper.Delete(e);
			changes++;
		}

		return changes > 0;
	}

	#endregion


	/// <summary>
	/// A null helper gives a null key and clears the stored 2FA secret. Otherwise the key is
	/// encrypted with the request's key before storing. The work runs under the account lock, in
	/// its own EntityHelper and transaction. It always returns true when no exception is thrown.
	/// </summary>
	public virtual bool Set2Fa(CmsRequestContext requestContext, Login2FaHelper? helper)
	{
		if (requestContext.Account?.Id == null)
		{
			throw new Exception("No account set");
		}

		CmsAccount2FaSetupModel.Key2Fa? key = helper?.GetKey();
		uint fkAccount = requestContext.Account.Id.Value;

		this.Locker.DefaultWaitForLock(fkAccount, cancellation =>
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				entityHelper.Transaction();

				AccountEntity account = entityHelper.FetchEntity<AccountEntity>(AccountFields.Id == fkAccount) ?? throw new Exception("Invalid account");
				account.Secret2Fa = key == null ? null : requestContext.EncryptedKey().EncryptObject(key);

				if (account.IsDirty)
				{
					account.DateModified = DateTime.Now;
					account.Save(entityHelper);
				}
				entityHelper.Commit();

			}
		});
		

		return true;
	}



	/// <summary>
	/// Returns the ids of accounts holding the given authorization, ordered by name.
	/// </summary>
	public virtual List<uint> GetAccountIDsExactAuthorization(EntityHelper entityHelper, uint authorization)
	{
		Query query = Query.Create(this.AccountWithAuthorizationQueryParameters).AddCondition(AccountAuthorizationFields.FkAuthentication == authorization);
		return entityHelper.FetchListSingleField<uint>(AccountFields.Id, query);
	}


	public virtual List<uint> GetAccountIDsExactAuthorization(EntityHelper entityHelper, List<uint> authorization)
	{
		Query query = Query.Create(this.AccountWithAuthorizationQueryParameters).AddCondition(AccountAuthorizationFields.FkAuthentication == authorization);
		return entityHelper.FetchListSingleField<uint>(AccountFields.Id, query);
	}

	/// <summary>
	/// Built once per instance and reused by the three exact-authorization queries. The inner join
	/// keeps only accounts with at least one authorization link, and grouping by account id keeps
	/// each account once.
	/// </summary>
	private Orm.QueryParameters AccountWithAuthorizationQueryParameters = new Query()
		.SetTable(AccountFields.Table)
		.AddJoin(new Join(JoinType.Inner, AccountAuthorizationFields.FkAccount, AccountFields.Id))
		.AddGroup(AccountFields.Id)
		.AddOrder(AccountFields.Name)
		.Parameters;

	public virtual List<AccountEntity> GetAccountsExactAuthorization(EntityHelper entityHelper, List<uint> authorization)
	{
		Query query = Query.Create(this.AccountWithAuthorizationQueryParameters).AddCondition(AccountAuthorizationFields.FkAuthentication == authorization);
		return entityHelper.FetchCollection<AccountEntity>(query);
	}




	/// <summary>
	/// Starts from the domain table with inner joins, so only active accounts linked to a domain
	/// are found. A null domain searches all domains. A null or empty search adds no text filter.
	/// </summary>
	public virtual List<CmsAccountModel> SearchByNameAndEmail(EntityHelper entityHelper, IDomainEntity? domain, string? search)
	{
		// A match of any word of the search on the name, or of the whole string on an e-mail, is
		// enough.
		List<string>? parts = !string.IsNullOrEmpty(search) ? search.SplitInWords() : null;

		EntityProjector<CmsAccountModel> projector = EntityProjector<CmsAccountModel>.CreateFromModel();
		Query query = new Query()
			.SetTable(DomainFields.Table)
			.AddJoin(DomainFields.Relations.AccountDomain)
			.AddJoin(AccountDomainFields.Relations.Account)
			.AddJoin(AccountFields.Relation.AccountAuthorization, JoinType.Left)
			.AddJoin(AccountFields.Relation.Email, JoinType.Left)
			.AddJoin(AuthorizationFields.Table, JoinType.Left, AccountAuthorizationFields.FkAuthentication == AuthorizationFields.Id & DomainFields.Id == AuthorizationFields.FkDomain)
			.AddCondition(AccountFields.IsActive == true)
			.AddGroupingAndFields(projector);

		if (parts != null)
		{
			ConditionCollection cond = new ConditionCollection();
			foreach (string? p in parts)
			{

				cond.AddWithOr(AccountFields.Name % ("%" + p + "%"));
			}
			// Example: "jan smit" matches a name containing "jan" or "smit", or an e-mail
			// containing "jan smit". As in the e-mail lookup, an extra address must be verified to
			// match.
			cond.AddWithOr(AccountFields.Email % ("%" + search + "%") | AccountEmailFields.Email % ("%" + search + "%") & AccountEmailFields.VerifiedOn != null);
			query.AddCondition(cond);
		}

		if (domain != null)
		{
			query.AddCondition(DomainFields.Id == domain.Id);
		}

		return projector.Merge(entityHelper, query);
	}

	/// <summary>
	/// The checks run in a fixed order, and the first one that applies decides the status. A
	/// locked-out account is reported as such before its password is even checked. Example: with a
	/// threshold of 5 and a timeout of 300 seconds, 6 failures with the last one 100 seconds ago
	/// gives LockoutPeriod. The same 6 failures 400 seconds ago go on to the password check. With
	/// exactly 5 failures the account is never locked, since the test is strictly greater.
	/// </summary>
	public virtual AccountStatus GetAccountStatus(CmsAccountModel? account, string? password, CmsSettingsHelper settings)
	{
		AccountStatus status = AccountStatus.Unknown;

		if (account == null)
		{
			status = AccountStatus.NotFound;
		}
		else if (account.IsActive != true)
		{
			status = AccountStatus.NotActivated;
		}
		else if (account.LoginFailed > 0 && account.LoginFailed > settings.LoginFailedThreshold && account.DateLastAttempt != null
			&& account.DateLastAttempt.Value.AddSeconds(settings.LoginFailedTimeout) > DateTime.Now)
		{
			status = AccountStatus.LockoutPeriod;
		}
		else if (!AccountPasswordHelper.ValidatePassword(account!, password))
		{
			status = AccountStatus.InvalidPassword;
		}
		else if (!string.IsNullOrEmpty(account.Secret2Fa))
		{
			status = AccountStatus.Requires2Fa;
		}
		else if (account.PasswordChange == true)
		{
			status = AccountStatus.RequiresPasswordChange;
		}
		else
		{
			status = AccountStatus.OK;
		}

		return status;

	}

	/// <summary>
	/// The counter is raised in SQL as IfNull(LoginFailed, 0) + 1, so a null counter becomes 1 and
	/// concurrent failures are not lost. Returns whether any row was updated.
	/// </summary>
	public virtual bool IncrementFailedCounter(EntityHelper entityHelper, iAccountModel account)
	{
		FieldValueCollection fields = new FieldValueCollection();
		fields[AccountFields.LoginFailed].Value = new SqlExpression().IfNull(AccountFields.LoginFailed.Field, 0).Add(1);
		fields[AccountFields.DateLastAttempt].Value = DateTime.Now;
		return entityHelper.UpdateDirect(AccountFields.Table, fields, AccountFields.Id == account.Id) > 0;
	}
	/// <summary>
	/// Returns false without touching the database when the entity does not exist.
	/// </summary>
	public virtual bool IncrementFailedCounter(EntityHelper entityHelper, AccountEntity entity)
	{
		if (!entity.Exists())
		{
			return false;
		}

		FieldValueCollection fields = new FieldValueCollection();
		fields[AccountFields.LoginFailed].Value = new SqlExpression().IfNull(AccountFields.LoginFailed.Field, 0).Add(1);
		fields[AccountFields.DateLastAttempt].Value = DateTime.Now;
		return entityHelper.UpdateDirect(AccountFields.Table, fields, AccountFields.Id == entity.Id) > 0;
	}

	/// <summary>
	/// Sets the counter to 0 and clears DateLastAttempt, which ends any lockout window. A null
	/// account or id returns false.
	/// </summary>
	public virtual bool ResetFailedCounter(EntityHelper entityHelper, iAccountModel account)
	{
		if (account?.Id == null)
		{
			return false;
		}

		FieldValueCollection fields = new FieldValueCollection();
		fields[AccountFields.LoginFailed].Value = 0;
		fields[AccountFields.DateLastAttempt].Value = null;
		return entityHelper.UpdateDirect(AccountFields.Table, fields, AccountFields.Id == account.Id) > 0;
	}
	public virtual bool ResetFailedCounter(EntityHelper entityHelper, AccountEntity entity)
	{
		if (!entity.Exists())
		{
			return false;
		}

		FieldValueCollection fields = new FieldValueCollection();
		fields[AccountFields.LoginFailed].Value = 0;
		fields[AccountFields.DateLastAttempt].Value = null;
		return entityHelper.UpdateDirect(AccountFields.Table, fields, AccountFields.Id == entity.Id) > 0;
	}


	/// <summary>
	/// A new entity carrying only PasswordChange is passed to UpdateDirect with the id condition.
	/// The flag is then mirrored on the caller's entity, whatever the update returned.
	/// </summary>
	public virtual void MarkPasswordChange(EntityHelper entityHelper, AccountEntity accountEntity)
	{
		AccountEntity loginSuccessfull = new AccountEntity()
		{
			PasswordChange = true
		};

		entityHelper.UpdateDirect(loginSuccessfull, AccountFields.Id == accountEntity.Id);
		accountEntity.PasswordChange = true;
	}


	/// <summary>
	/// Uses its own EntityHelper, so the date is written outside any transaction the caller may
	/// have open.
	/// </summary>
	public virtual bool UpdateDateSendAccessEmail(iAccountModel account)
	{
		using (EntityHelper newEntityHelper = EntityHelper.Create())
		{
			AccountEntity loginSuccessfull = new AccountEntity()
			{
				DateSendAccessMsg = DateTime.Now
			};

			return newEntityHelper.UpdateDirect(loginSuccessfull, AccountFields.Id == account.Id) > 0;
		}
	}

	/// <summary>
	/// The in-memory DateLastAccess is updated only when the database update touched a row.
	/// </summary>
	public virtual void SetSignInDate(EntityHelper entityHelper, AccountEntity entity)
	{
		DateTime now = DateTime.Now;
		AccountEntity loginSuccessfull = new AccountEntity()
		{
			DateLastAccess = now
		};

		if (entityHelper.UpdateDirect(loginSuccessfull, AccountFields.Id == entity.Id) > 0)
		{
			entity.DateLastAccess = now;
		}
	}

	public virtual void SetSignInDate(EntityHelper entityHelper, iAccountModel account)
	{
		DateTime now = DateTime.Now;
		AccountEntity loginSuccessfull = new AccountEntity()
		{
			DateLastAccess = DateTime.Now
		};

		entityHelper.UpdateDirect(loginSuccessfull, AccountFields.Id == account.Id);
	}

	public virtual bool SetPassword(IAccountIdentifier account, string? PlainTextPassword)
	{
		using (EntityHelper entityHelper = EntityHelper.Create())
		{
			return this.SetPassword(entityHelper, account, PlainTextPassword);
		}
	}

	/// <summary>
	/// Throws for a null, missing or zero id, or when no stored account is found. Otherwise it
	/// hands the fetched entity to the entity overload.
	/// </summary>
	public virtual bool SetPassword(EntityHelper entityHelper, IAccountIdentifier account, string? plainTextPassword)
	{
		if (account == null || account.Id == null || account.Id == 0)
		{
			throw new Exception("Invalid account");
		}
		if (entityHelper.FetchEntity<AccountEntity>(AccountFields.Id == account.Id) is not { } accountEntity || !accountEntity.Exists())
		{
			throw new Exception("Invalid account");
		}

		return this.SetPassword(entityHelper, accountEntity, plainTextPassword);
	}

	/// <summary>
	/// Only existing local accounts whose new password passes the requirements are changed;
	/// anything else throws.
	/// </summary>
	public virtual bool SetPassword(EntityHelper entityHelper, AccountEntity accountEntity, string? plainTextPassword)
	{
		if (accountEntity == null || !accountEntity.Exists())
		{
			throw new Exception("Invalid account");
		}

		if (accountEntity.Origin != eAccountOrigin.Local)
		{
			throw new Exception("Only local accounts passwords can be changed");
		}

		if (this.AccountPasswordHelper.ValidatePasswordRequirements(plainTextPassword) != PasswordValidation.OK)
		{
			throw new Exception("Password does not meet requirements");
		}

		// A fresh salt is made on every change, and the hash is computed from it, so the salt must
		// be set first.
		accountEntity.Salt = this.RandomHelper.CreateSalt(this.CmsSettingsHelper.SaltLength);
		accountEntity.Secret = Security.ComputeHash(accountEntity.Salt, plainTextPassword);

		accountEntity.DateModified = DateTime.Now;
		// A successful change clears the failed-login count and the forced-change flag. Returns
		// false without logging if the save fails.
		accountEntity.LoginFailed = null;
		accountEntity.PasswordChange = false;

		if (entityHelper.Save(accountEntity) == false)
		{
			return false;
		}


		ApplicationLogging.Log(entityHelper, "PasswordChange", $"Password change for account {accountEntity.Id} ({accountEntity.Name})");

		return true;
	}

	/// <summary>
	/// Counts active accounts using the address as primary or extra e-mail. Unlike
	/// GetAccountByEmail, an unverified extra address still counts as in use, and no domain filter
	/// applies.
	/// </summary>
	public static bool EmailAddressInUse(EntityHelper entityHelper, string email)
	{
		return entityHelper.Count<AccountEntity>(new Query()
			.SetTable(AccountFields.Table)
			.AddJoin(AccountFields.Relation.Email, JoinType.Left)
			.AddCondition((AccountFields.Email == email | AccountEmailFields.Email == email) & AccountFields.IsActive == true)) > 0;
	}


	/// <summary>
	/// Runs an update mutation for the account and then validates the middleware. Any exception is
	/// swallowed, so a missing service or a failed validation never reaches the caller.
	/// </summary>
	public static void ForceMutationUpdate(EntityHelper entityHelper, CmsRequestContext requestContext, iAccountModel account)
	{
		try
		{
			IAccountMutationHandler mutationHandler = requestContext.GetService<IAccountMutationHandler>();
			mutationHandler?.HandleMutation(requestContext, entityHelper, account, TypeOfMutation.Update);
			requestContext.GetService<MutationHandlerMiddleware>().Validate();
		}
		catch
		{
			//not an issue
		}
	}

}
