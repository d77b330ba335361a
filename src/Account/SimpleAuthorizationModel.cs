/*
 * Projection of one authorization record, with its id, label, description and authorization type
 * mapped through AuthenticationField indexes.
 */
using System.Text.Json.Serialization;

using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Models;

using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Logging;

using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

using static QuaraNo.Cms.Entities.AuthenticationFieldAttribute;

namespace QuaraNo.Cms.Account;

public class SimpleAuthorizationModel 
{
	[EntityProjector(true)]
	[AuthenticationField(AuthorizationFieldIndex.Id)]
	public uint? Id { get; set; }

	[AuthenticationField(AuthorizationFieldIndex.Label)]
	public string Label { get; set; }

	[AuthenticationField(AuthorizationFieldIndex.Description)]
	public string Description { get; set; }

	/// <summary>
	/// BindNever means model binding never sets the authorization type from request data.
	/// </summary>
	[BindNever]
	[AuthenticationField(AuthorizationFieldIndex.AuthorizationType)]
	public AuthorizationType? AuthorizationType { get; set; }
}
