/*
 * Produces ids made of a prefix and a counter value that are unique within one request. The
 * counter lives in a ClientIdContainer kept in the request context's Storage, so every call in the
 * same request shares one sequence. The first id is "clientId1". The IHtmlHelper overload reaches
 * the container through the helper's request context.
 */
using System;
using System.Threading;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html
{
    public static class UniqueClientIdHtmlHelper
    {
        [Obsolete]
        public static string UniqueId(this CmsRequestContext requestContext)
        {
            return $"clientId{GetClientIdContainer(requestContext).Increment()}";
        }

        public static string UniqueClientId(this CmsRequestContext requestContext)
        {
            return $"clientId{GetClientIdContainer(requestContext).Increment()}";
        }

        public static string UniqueClientId(this CmsRequestContext requestContext, string key)
        {
            // A null key falls back to "clientId". The counter is shared across all prefixes, so
            // "map" followed by a default call gives "map1" and then "clientId2".
            return $"{key ?? "clientId"}{GetClientIdContainer(requestContext).Increment()}";
        }

        public static string UniqueClientId(this IHtmlHelper htmlHelper)
        {
            return $"clientId{GetClientIdContainer(htmlHelper).Increment()}";
        }


        private static ClientIdContainer GetClientIdContainer(IHtmlHelper htmlHelper)
        {
            return htmlHelper.RequestContext().Storage<ClientIdContainer>(() =>
                                    {
                                        return new ClientIdContainer();
                                    });
        }

        private static ClientIdContainer GetClientIdContainer(CmsRequestContext requestContext)
        {
            // The type argument is inferred from the factory as ClientIdContainer, so this uses
            // the same storage slot as the generic call above.
            return requestContext.Storage(() =>
                                    {
                                        return new ClientIdContainer();
                                    });
        }

        public class ClientIdContainer
        {
            /// <summary>
            /// Starts at 0, so the first Increment returns 1.
            /// </summary>
            private int UniqueClientIdCounter = 0;

            public int Increment()
            {
                // Interlocked keeps each increment atomic, so two threads sharing the container
                // never receive the same number.
                return Interlocked.Increment(ref UniqueClientIdCounter);
            }
        }
    }
}
