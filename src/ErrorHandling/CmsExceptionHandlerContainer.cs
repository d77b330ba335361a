using Microsoft.AspNetCore.Mvc.Filters;

namespace QuaraNo.Cms.ErrorHandling
{
    /// <summary>
    /// Container object for <see cref="CmsExceptionHandlerResponseBase"/>
    /// </summary>
    public class CmsExceptionHandlerContainer
    {
        #region Fields

        /// <summary>
        /// List of handlers
        /// </summary>
        protected List<CmsExceptionHandlerResponseBase> _handlers = new List<CmsExceptionHandlerResponseBase>();

        #endregion

        /// <summary>
        /// Insert element at pos
        /// </summary>
        /// <param name="index"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public virtual CmsExceptionHandlerContainer Insert(int index, CmsExceptionHandlerResponseBase handler)
        {
            // A null handler is skipped silently, so chained calls never throw on null; index must
            // still be within 0..Count or List.Insert throws.
            if (handler != null)
            {
                _handlers.Insert(index, handler);
            }

            return this;
        }

        /// <summary>
        /// Append element
        /// </summary>
        /// <param name="handler"></param>
        /// <returns></returns>
        public virtual CmsExceptionHandlerContainer Add(CmsExceptionHandlerResponseBase handler)
        {
            // A null handler is skipped silently so fluent chains can pass optional handlers.
            if (handler != null)
            {
                _handlers.Add(handler);
            }

            return this;
        }

        /// <summary>
        /// Clear all handlers
        /// </summary>
        /// <returns></returns>
        public virtual CmsExceptionHandlerContainer Clear()
        {
            // After clearing, OnException does nothing and the exception is left for other
            // filters.
            _handlers.Clear();

            return this;
        }

        /// <summary>
        /// Runs handlers in list order, so position decides priority: an earlier handler that sets
        /// ExceptionHandled stops every later one.
        /// </summary>
        public virtual void OnException(CmsRequestContext requestContext, ExceptionContext context)
        {
            foreach (var handler in _handlers)
            {
                // Checked before each handler, including the first, so an exception already
                // handled upstream reaches no handler at all.
                if (context.ExceptionHandled) 
                    return;

                handler.OnException(requestContext, context);
            }
        }
    }
}
