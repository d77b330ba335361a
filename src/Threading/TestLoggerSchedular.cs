/*
 * Minimal schedule job that only logs, under its own class name, the moment it ran for.
 */
using System;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.Threading;

public class TestLoggerSchedular : CmsSchedularInstance
{
	public void Execute(CmsRequestContext requestContext, DateTime moment)
	{
		requestContext.Logging().Log(nameof(TestLoggerSchedular), $"The schedular was executed with moment {moment}");
	}
}
