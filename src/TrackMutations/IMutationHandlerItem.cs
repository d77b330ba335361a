/*
 * Declares a handler that processes tracked mutations one at a time or rebuilds in full, exposes
 * an indexer hash, and accepts new mutations by id or by set of ids.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TrackMutations;
public interface IMutationHandlerItem
{
    bool HandleMutation(CmsRequestContext requestContext, TrackMutationModel mutation);
    bool RecreateFull(CmsRequestContext requestContext);
    public string IndexerHash { get; }

    void AddMutation(CmsRequestContext requestContext, EntityHelper entityHelper, uint fkMutation, Cms.Entities.TypeOfMutation typeOfMutation);
    /// <summary>
    /// The HashSet overload takes ids that contain no duplicates.
    /// </summary>
    void AddMutation(CmsRequestContext requestContext, EntityHelper entityHelper, HashSet<uint> fkMutations, Cms.Entities.TypeOfMutation typeOfMutation);
}
