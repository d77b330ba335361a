/*
 * Gates the request pipeline on a database connection test. Until one test succeeds, each request
 * opens an EntityHelper and tests its provider. On a failed result or an exception, it writes a
 * plain message and stops the pipeline. After the first success, later requests pass straight
 * through.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Builder;
using System;
using System.Threading.Tasks;
using System.Threading;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Requests {
	public static class EntityHelperConnectionMiddlewareExtension {
		public static IApplicationBuilder UseTestConnectionMiddleware(this IApplicationBuilder app) {
			app.UseMiddleware<EntityHelperConnectionMiddleware>();
			return app;
		}
	}

	public class EntityHelperConnectionMiddleware
	{
		private readonly RequestDelegate _next;
		/// <summary>
		/// Set to 1 after the first successful test and never reset.
		/// </summary>
		private int connectionTested = 0;
		public EntityHelperConnectionMiddleware(RequestDelegate next)
		{
			_next = next;
		}

		public async Task Invoke(HttpContext context)
		{
			if(connectionTested == 0) {
				bool isOk = false;
				using (var entityHelper = EntityHelper.Create()) {
					try {
						var result = entityHelper.Provider.TestConnection();
						if (result.OK) {
							isOk = true;
							Interlocked.Exchange(ref connectionTested, 1);
						}
					} catch {
						isOk = false;
					}
				}

				if (!isOk) {
					await context.Response.WriteAsync("DB is not connected");
					return;
				}
			}

			await _next(context);
		}
	}
}
