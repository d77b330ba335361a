/*
 * Keeps a last-in-first-out stack of CmsRequestContext objects and sends culture changes to the
 * topmost context, or straight to CultureHelper when the stack is empty. After each successful
 * Pop, GetCulture scans the remaining contexts from top to bottom for the first non-null
 * RequestedCulture and reapplies it through CultureHelper, so an outer context's culture takes
 * effect again. Dispose, reached directly or through the finalizer, does its work at most once: it
 * pops and disposes every context still on the stack.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.Requests
{
    public class CmsRequestContextStack : IDisposable
    {
        public readonly IServiceProvider Services;
        public readonly IServiceScopeFactory ServiceScopeFactory;
        public readonly CultureHelper CultureHelper;

        /// <summary>
        /// Starts at 0 and is set to 1 by the first Dispose; Interlocked.Exchange lets only one
        /// caller see the old value 0 and proceed.
        /// </summary>
        protected int _disposed;
        protected virtual ConcurrentStack<CmsRequestContext> _stack { get; } = new();

        public CmsRequestContextStack(IServiceProvider services, IServiceScopeFactory serviceScopeFactory, CultureHelper cultureHelper)
        {
            Services = services;
            ServiceScopeFactory = serviceScopeFactory;
            CultureHelper = cultureHelper;
        }

        /// <summary>
        /// Gets the number of request contexts on the stack
        /// </summary>
        public int Count
        {
            get { return _stack.Count; }
        }

        /// <summary>
        /// Gets the current request context
        /// </summary>
        public virtual CmsRequestContext Current
        {
            get {
                if( !_stack.TryPeek( out var current ))
                {
                    return null;
                }
                return current;
            }
        }

        public virtual IEnumerable<CmsRequestContext> GetStack()
        {
            // ToArray copies the items in pop order, top first, so the returned list is a snapshot
            // that later Push or Pop calls do not change.
            return new List<CmsRequestContext>( _stack.ToArray() );
        }

        public virtual CultureInfo SetCulture(CultureInfo culture)
        {
            var current = Current;
            // With no context pushed, the culture goes straight to CultureHelper and no container
            // records it, so a later Pop cannot restore it.
            if( current == null )
            {
                return CultureHelper.SetCulture(culture);
            }
            return current.SetCulture(culture);
        }

        public virtual CultureInfo SetCulture(AvailableCultures culture)
        {
            var current = Current;
            if (current == null)
            {
                return CultureHelper.SetCulture(culture);
            }
            return current.SetCulture(culture);
        }

        public virtual CultureInfo GetCulture()
        {
            // Enumerating a ConcurrentStack runs from the most recently pushed item downward, so
            // the nearest context with a culture wins. Contexts with no container or a null
            // RequestedCulture are skipped. Example: with C (no culture) on top of B (nl-NL) on
            // top of A (en-US), the result is nl-NL.
            foreach( var stack in _stack )
            {
                var container = stack.Storage<CmsRequestContextCultureContainer>();
                if( container != null )
                {
                    var culture = container?.RequestedCulture;
                    if( culture != null )
                    {
                        return culture;
                    }
                }
            }

            return null;
        }

        public virtual CmsRequestContext Push( CmsRequestContext requestContext )
        {
            _stack.Push(requestContext);
            return requestContext;
        }

        public virtual CmsRequestContext Pop()
        {
            if( _stack.TryPop( out var current ) )
            {
                // Runs after the pop, so only the contexts below the removed one are searched; if
                // none has a culture, CultureHelper is not called and the current culture stays as
                // it was.
                var culture = GetCulture();
                if( culture != null )
                {
                    CultureHelper.SetCulture(culture);
                }
                return current;
            }

            return null;
        }

        ~CmsRequestContextStack()
        {
            // Relies on the _disposed flag so that an object already disposed explicitly does
            // nothing more here.
            Dispose();
        }

        public virtual void Dispose()
        {
            if( Interlocked.Exchange( ref _disposed, 1 ) == 1 )
            {
                return;
            }

            // Each Pop reapplies the culture of the contexts still below before the popped context
            // is disposed. The loop ends when Pop returns null on an empty stack.
            while( true )
            {
                var current = Pop();
                if( current == null )
                {
                    break;
                }
                current.Dispose();
            }
        }

        public virtual bool IsDisposed
        {
            get
            {
                // Becomes true as soon as Dispose starts, before the stack has been emptied.
                return _disposed != 0;
            }
        }
    }
}
