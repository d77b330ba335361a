/*
 * Holds application-wide CMS events and the methods that raise them. The notify methods discard
 * handler errors, while MaintenanceRun calls each handler separately, logs failures and writes one
 * status line per handler.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Text;

namespace QuaraNo.Cms.Common
{
    

    public class CmsEvents
    {
        public readonly ILogger Logger;
        public CmsEvents(ILogger<CmsEvents> logger)
        {
            this.Logger = logger;
        }

        public event CmsEventDelegate OnNodeUpdate;
        public void NodeUpdate()
        {
            // A multicast delegate stops at the first handler that throws. The exception is
            // discarded here, so later handlers in the list do not run and the caller is not told.
            try
            {
                this.OnNodeUpdate?.Invoke();

            }
            catch
            {
            }
        }

        public event CmsRequestContextDelegate OnLoginSucces;
        public void LoginSucces(CmsRequestContext requestContext)
        {
            try
            {
                this.OnLoginSucces?.Invoke(requestContext);
            }
            catch
            {
            }
        }
        public event CmsSessionDelegate OnSessionDestroy;
        public void SessionDestroy(uint SessionID)
        {
            try
            {
                this.OnSessionDestroy?.Invoke(SessionID);
            }
            catch
            {
            }
        }

        public event CmsMaintenanceDelegate OnMaintenanceRun;
        /// <summary>
        /// Handlers are invoked one at a time through reflection, with only the request context as
        /// argument, so one failing handler does not stop the rest. A handler's exception arrives
        /// wrapped in TargetInvocationException. Returns true when there are no handlers or all of
        /// them succeed, and each handler adds a line such as "Some.Namespace.Task OK".
        /// </summary>
        public virtual bool MaintenanceRun(CmsRequestContext requestContext, StringBuilder log)
        {
            var value = true;

            if (this.OnMaintenanceRun == null)
            {
                return value;
            }

            foreach (var invoker in this.OnMaintenanceRun.GetInvocationList())
            {
                var allowed = false;
                
                try
                {
                    invoker.Method.Invoke(invoker.Target, new object[] { requestContext });
                    allowed = true;
                }
                catch (Exception invocationExecption)
                {
                    this.Logger?.LogError(invocationExecption, invocationExecption.Message);
                    value = false;
                }
                var status = allowed ? "OK" : "Failed";
                log.AppendLine($"{invoker.Method.DeclaringType?.FullName ?? invoker.Method?.ToString()} {status}");
            }

            return value;
        }
    }

    
}
