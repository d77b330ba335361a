/*
 * Adds no members to CmsAccountModel. It is a distinct type for account results, such as the list
 * that AccountMutationHandler.Query returns, and it is the base of LazyLoadingSimpleAccountModel.
 */
using System.Text.Json.Serialization;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Logging;

using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Localization;
using QuaraNo.Cms.Models;
using QuaraNo.Cms.Resources;
using QuaraNo.Common.IO;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

using static QuaraNo.Cms.Entities.AccountFieldAttribute;

namespace QuaraNo.Cms.Account;

public class SimpleAccountModel : CmsAccountModel, IAccountIdentifier
{
}
