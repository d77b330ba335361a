/*
 * Supplies the current MVC ActionContext, which may be null.
 */
using Microsoft.AspNetCore.Mvc;

namespace QuaraNo.Cms;

public interface ICmsActionContextFactory
{
	ActionContext? ActionContext {get;}
}
