/*
 * A site-tree node whose access rules, layout, view and article text come from its list of
 * per-domain profiles, falling back to the parent node when its own profiles give no answer.
 * IsAuthorized and FindAndValidateProfileRecursively both check a request against the profiles:
 * the first answers true or false, and the second returns the chosen profile or throws.
 * FindProfile supplies the domain-filtered list used by IsAuthorized and IsValidForDomain.
 * GetLayout and GetView resolve an id by domain, then DNS entry, then catch-all profile, then
 * parent. The article text is fetched from the database on first request and kept in Article.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using QuaraNo.Orm.Entities;

using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions.RequestContext;


namespace QuaraNo.Cms.Nodes
{
    public class DynamicNode : SiteNodeBase, SiteNode
    {
        public enum eNodeValidation
        {
            OK,
            NotAuthorized,
            InvalidDomain,
            InvalidDomainName
        }
    
        /// <summary>
        /// Excluded from data-contract serialization, so a serialized node does not carry the link
        /// back up the tree; every upward fallback in this class follows this reference.
        /// </summary>
        [IgnoreDataMember]
        public virtual SiteNode? Parent { get; set; }

        public virtual List<SiteNode>? Children { get; set; }

        [TagField(TagFieldIndex.Tag)]
        public virtual List<string>? Tags { get; set; } = null;
        
        [EntityProjector]
        public List<NodeFileModel>? Files { get; set; } = null;

        public virtual List<SiteNode>? Alternate { get; set; } = null;

        [NodeField(NodeFieldIndex.ArticleFormat)]
        public virtual eNodeArticleFormat? ArticleFormat { get; set; }

        [NodeField(NodeFieldIndex.FkNodeReference)]
        public virtual uint? FkNodeReference { get; set; }

        /// <summary>
        /// Controller and Action can only be set inside the class and are left out of
        /// serialization.
        /// </summary>
        [IgnoreDataMember]
        public virtual string? Controller { get; private set; } = null;

        [IgnoreDataMember]
        public virtual string? Action { get; private set; } = null;

        [NodeField(NodeFieldIndex.Article)]
        public virtual string? Article { get; private set; }

        [NodeField(NodeFieldIndex.ArticleShort)] 
        public virtual string? ArticleShort { get; private set; }

        [NodeField(NodeFieldIndex.DateCreated)]
        public virtual DateTime? DateCreated { get; private set; }

        [NodeField(NodeFieldIndex.DateModified)]
        public virtual DateTime? DateModified { get; private set; }
        
        /// <summary>
        /// Starts as an empty list; each profile may narrow itself by FkDomain or FkDomainDns (null
        /// means any) and carries the account, access, layout and view settings read below.
        /// </summary>
        [EntityProjector]
        public virtual List<NodeProfileModel>? Profiles { get; private set; } = new List<NodeProfileModel>();

        /// <summary>
        /// Admins pass at once. Otherwise the node's own role and access id must both pass, then
        /// the profiles for the request's domain are checked, and only if they settle nothing does
        /// the answer come from the parent chain.
        /// </summary>
        public virtual bool IsAuthorized(CmsRequestContext requestContext)
        {
            if ( requestContext.IsAdmin() )
            {
                return true;
            }
            else
            {
                if (AuthorizationRole != null)
                {
                    if (requestContext.IsAuthorized(AuthorizationRole.Value) == false)
                    {
                        return false;
                    }
                }

                if (FkAuthorizationAccess.HasValue  )
                {
                    if (requestContext.IsAuthorized(FkAuthorizationAccess.Value) == false)
                    {
                        return false;
                    }
                } 

                List<NodeProfileModel>? profiles = FindProfile( requestContext.Domain );
                
                // Profiles are visited domain-specific first (see FindProfile). A profile
                // requiring an account denies an anonymous request, and the first profile with an
                // access id decides the result outright, so later profiles and the parent are not
                // consulted.
                if( profiles != null && !profiles.IsEmpty() )
                {
                    foreach( NodeProfileModel p in profiles )
                    {
                        if ( p.AccountRequired == true && !requestContext.HasAccount() )
                        {
                            return false;
                        }
                        
                        if( p.FkAuthorizationAccess.HasValue )
                        {
                            return requestContext.IsAuthorized(p.FkAuthorizationAccess.Value);
                        }
                    }
                } 
               
                // The root, with no parent and nothing that denied, allows access.
                if (Parent != null)
                {
                    return Parent.IsAuthorized(requestContext);
                }

                return true;
            }
        }
        /// <summary>
        /// True when at least one profile demands an account or an access id, meaning the node is
        /// restricted by its profiles.
        /// </summary>
        public virtual bool HasAuthorization( List<NodeProfileEntity>? profiles )
        {
            if( profiles.IsEmpty() )
            {
                return false;
            }
            
            return profiles.Any(p => p.AccountRequired == true || p.FkAuthorizationAccess.HasValue );
        }

        public virtual bool IsValidForDomain( IDomainEntity domain )
        {
            // FindProfile also returns catch-all profiles, but only one tied to this exact domain
            // counts here; failing that, any ancestor with such a profile makes the node valid.
            List<NodeProfileModel>? profiles = FindProfile(domain);
            
            if ( profiles?.Any(p => p.FkDomain.HasValue) == true )
            {
                return true;
            }

            if (Parent != null && Parent.IsValidForDomain(domain) == true)
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Keeps profiles for the given domain or for no domain, ordered so domain-specific ones
        /// (key 1) come before catch-all ones (key 2). Returns null when there are no profiles.
        /// </summary>
        protected virtual List<NodeProfileModel>? FindProfile( IDomainEntity domain )
        {
            if (Profiles.IsEmpty())
            {
                return null;
            }
            
            return Profiles.Where(
                p => p.FkDomain == domain.Id || p.FkDomain == null
            )
                .OrderBy(p => (p.FkDomain == null) ? 2 : 1)
                .ToList();
        }

        /// <summary>
        /// Narrows a copy of the profiles in four passes (domain, DNS entry, account, access). A
        /// pass that empties the list throws instead of moving on, and the parent is asked only
        /// when this node has no profiles at all.
        /// </summary>
        public override NodeProfileModel? FindAndValidateProfileRecursively(CmsRequestContext requestContext)
        {
            List<NodeProfileModel>? profiles = null;
            
            if (!Profiles.IsEmpty())
            {
                // I'll keep these steps separate for now in case future expansion
                profiles = new List<NodeProfileModel>(Profiles);
                
                // Domain
                int pCount = profiles.Count;
                // OrderBy on a bool puts false first, so profiles tied to this domain lead; the
                // sort is stable, so later passes keep this order among their ties.
                profiles = profiles
                    .Where(p => p.FkDomain == null 
                           || p.FkDomain == requestContext.Domain.Id)
                    .OrderBy(p => p.FkDomain == null)
                    .ToList();

                if ( pCount > 0 && profiles.Count == 0 )
                {
                    throw new InvalidRequestException();
                }
                
                // DomainDNS
            
                pCount = profiles.Count;
                // Same filter for the DNS entry. After this sort, DNS-specific profiles lead and
                // domain order breaks ties.
                profiles = profiles
                    .Where(p => p.FkDomainDns == null
                                || p.FkDomainDns == requestContext.DomainDns.Id)
                    .OrderBy(p => p.FkDomainDns == null)
                    .ToList();

                if ( pCount > 0 && profiles.Count == 0 )
                {
                    throw new InvalidRequestException();
                }             
            
                // Account
            
                bool hasAccount = requestContext.HasAccount();

                pCount = profiles.Count;
                // An anonymous request keeps only profiles that do not require an account; if none
                // remain it is refused with NotAuthorizedException.
                profiles = profiles
                    .Where(p => hasAccount 
                                || p.AccountRequired != true
                    )
                    .ToList();
            
                if ( pCount > 0 && profiles.Count == 0 )
                {
                    throw new NotAuthorizedException();
                }
                
                // Authorization Access Check
                
                pCount = profiles.Count;
                
                // Drops profiles whose access id the request lacks, then puts access-restricted
                // ones (key 0) before open ones (key 1). Example: a catch-all profile with an
                // access id the user holds beats a domain-specific open profile.
                profiles = 
                    profiles.Where(p => 
                            p.FkAuthorizationAccess == null
                            ||
                            requestContext.IsAuthorized(p.FkAuthorizationAccess.Value )
                        )
                        .OrderBy(p => p.FkAuthorizationAccess == null ? 1 : 0)
                        .ToList();

                // A session with an account gets ForbiddenException; one without gets
                // NotAuthorizedException.
                if ( pCount > 0 && profiles.Count == 0 )
                {
                    if( requestContext.Session.HasAccount())
                    {
                        throw new ForbiddenException();
                    }
                    else
                    {
                        throw new NotAuthorizedException();
                    }
                }            
                
                if( profiles.Count > 0 )
                {
                    return profiles.FirstOrDefault();
                }
            }

            if (Parent != null)
            {
                return Parent.FindAndValidateProfileRecursively( requestContext );
            }
            
            return null;
        }

        /// <summary>
        /// Searches in order: a profile for this domain, then a domain-less profile for this DNS
        /// entry, then a profile bound to neither, then the parent. A found profile with a null
        /// FkLayout lets the search continue. A null domain throws before any lookup.
        /// </summary>
        public override uint? GetLayout(IDomainEntity? domain, IDomainDnsEntity? dns)
        {
            if (domain == null)
            {
                throw new NullReferenceException();
            }

            uint? layoutId = null;
            NodeProfileModel? found;
            
            // Only the first profile matching the domain is used, even if a later one has a layout
            // set.
            if ( (found = Profiles.FirstOrDefault(p => p.FkDomain == domain.Id)) != null )
            {
                layoutId = found.FkLayout;
            }

            if (layoutId == null  && dns != null)
            {
                if ( ( found = Profiles.FirstOrDefault(p => p.FkDomain == null 
                                                            && p.FkDomainDns == dns.Id)) != null )
                {
                    layoutId = found.FkLayout;
                }
            }

            if ( !layoutId.HasValue )
            {
                if ( (found = Profiles.FirstOrDefault(p => p.FkDomain == null 
                                                           && p.FkDomainDns == null)) != null )
                {
                    layoutId = found.FkLayout;
                }
            }
            
            if ( !layoutId.HasValue && Parent != null )
            {
                layoutId = Parent.GetLayout( domain, dns );
            }
            
            return layoutId; 
        }
        
        /// <summary>
        /// Same four-step search as GetLayout, reading FkView instead of FkLayout.
        /// </summary>
        public override uint? GetView(IDomainEntity? domain, IDomainDnsEntity? dns)
        {
            if (domain == null)
            {
                throw new NullReferenceException();
            }

            uint? viewId = null;
            NodeProfileModel? found = null;
            
            if ( (found = Profiles.FirstOrDefault(p => p.FkDomain == domain.Id)) != null )
            {
                viewId = found.FkView;
            }

            if (viewId == null && dns != null)
            {
                if ( ( found = Profiles.FirstOrDefault(p => p.FkDomain == null 
                                                            && p.FkDomainDns == dns.Id)) != null )
                {
                    viewId = found?.FkView;
                }
            }

            if ( !viewId.HasValue )
            {
                if ( (found = Profiles.FirstOrDefault(p => p.FkDomain == null 
                                                           && p.FkDomainDns == null)) != null )
                {
                    viewId = found?.FkView;
                }
            }

            if ( !viewId.HasValue && Parent != null )
            {
                viewId = Parent.GetView( domain, dns );
            }

            return viewId; 
        }

        /// <summary>
        /// Fetches once and caches in Article; a node without an Id returns null, and a fetched
        /// null article is looked up again on the next call.
        /// </summary>
        public virtual string? GetContent()
        {
            if ( Article == null )
            {
                Article = Id == null ? null : GetNodeArticle(Id.Value);
            }
            
            return Article;
        }
        
        /// <summary>
        /// Opens an EntityHelper just for this lookup and disposes it when the using block ends.
        /// </summary>
        protected virtual string? GetNodeArticle(uint id)
        {
            using ( EntityHelper entityHelper = EntityHelper.Create() )
            {
                NodeEntity nodeData = entityHelper.FetchEntity<NodeEntity>(NodeFields.Id == id);
                return nodeData.Article;
            }
        }
    }
}
