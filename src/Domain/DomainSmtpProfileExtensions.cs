/*
 * Reads one SMTP profile of a domain by joining the domain table to its SMTP relation, filtering
 * on domain id and SMTP row id, and projecting into SmtpProfile. The default profile is the one
 * named by FkDefaultSmtp. The overload without an EntityHelper creates one and disposes it after
 * the query.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Mail;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms;

/// <summary>
/// Loads an SMTP profile of a domain (a cms_domain_smtp row of that domain); null when there is none.
/// </summary>
public static class DomainSmtpProfileExtensions
{
	public static SmtpProfile GetDefaultSmtpProfile(this IDomainEntity domain)
	{
		using (var entityHelper = EntityHelper.Create())
		{
			return domain.GetDefaultSmtpProfile(entityHelper);
		}
	}

	public static SmtpProfile GetDefaultSmtpProfile(this IDomainEntity domain, EntityHelper entityHelper)
	{
		return domain.GetSmtpProfile(entityHelper, domain?.FkDefaultSmtp);
	}

	public static SmtpProfile GetSmtpProfile(this IDomainEntity domain, EntityHelper entityHelper, uint? fkDomainSmtp)
	{
		// A missing domain or SMTP id returns null without querying.
		if (domain == null || fkDomainSmtp == null) return null;
		var projector = EntityProjector<SmtpProfile>.CreateFromModel();
		// The inner join plus both ids means an SMTP row of another domain yields no row, so null
		// is returned.
		var query = new Query()
			.SetTable(DomainFields.Table)
			.AddJoin(DomainFields.Relations.Smtp, JoinType.Inner)
			.AddCondition(DomainFields.Id == domain.Id & DomainSmtpFields.Id == fkDomainSmtp.Value)
			.AddGroupingAndFields(projector);
		return projector.Merge(entityHelper, query).FirstOrDefault();
	}
}
