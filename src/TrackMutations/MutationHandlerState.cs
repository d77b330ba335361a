/*
 * Declares a callback type that receives a mutation handler container, and the four states a
 * handler can be in, with Stopped as the default value zero.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions;
using QuaraNo.Orm.Entities;
using System.Collections.Concurrent;
using System.Data.Common;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Schedular;

namespace QuaraNo.Cms.TrackMutations;
public delegate void MutationHandlerRegisterDelegate(MutationHandlerContainer Handler);

public enum MutationHandlerState
{
    Stopped = 0,
    Idle = 1,
    Executing = 2,
    Recreate = 3,
}
