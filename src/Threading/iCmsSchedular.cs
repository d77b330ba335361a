/*
 * A scheduler created at startup that can be stopped and asked for its schedule items of a given
 * type.
 */
using System;
using System.Data.Common;
using QuaraNo.Common.Schedular;

namespace QuaraNo.Cms.Threading;
public interface iCmsSchedular : ICmsInstantiateOnStartup
{
    void Stop();
    List<IScheduleItem> HasInstances(Type instanceType);
}
