/*
 * Turns an AccountEntity into a lightweight account identity. LazyLoadingSimpleAccountModel adds
 * no members, only the lazy-loading authorization interface, and AsAccountIdentifier copies six
 * identity and status fields and leaves the rest unset.
 */
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Models;

namespace QuaraNo.Cms.Account;

public class LazyLoadingSimpleAccountModel : SimpleAccountModel, iAccountModel, IAccountIdentifier, ILazyLoadingAuthorization
{
}

public static class CmsAccountModelExtensions
{
	public static iAccountModel AsAccountIdentifier(this AccountEntity entity)
	{
		return new LazyLoadingSimpleAccountModel
		{
			Id = entity.Id,
			Name = entity.Name,
			Email = entity.Email,
			Origin = entity.Origin,
			HasAvatar = entity.HasAvatar,
			IsActive = entity.IsActive,
		};
	}
}
