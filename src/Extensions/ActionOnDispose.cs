/*
 * Runs a given callback when disposed, so a using block can trigger cleanup at its end. With a
 * null callback Dispose does nothing, and every Dispose call runs the callback again.
 */
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.Extensions.Logging;
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Logging;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.IO;

namespace QuaraNo.Cms.Extensions
{
    public class ActionOnDispose : IDisposable
    {
        protected Action onDispose = null;

        public ActionOnDispose(Action onDispose)
        {
            this.onDispose = onDispose;
        }

        public void Dispose()
        {
            onDispose?.Invoke();
        }
    }
}
