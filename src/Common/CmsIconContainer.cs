/*
 * Maps integer icon IDs to CSS class names gathered from enum types whose fields carry
 * CmsIconClassAttribute. Each registered enum gets a start index that offsets its values into one
 * shared ID space. Every registration rebuilds the dictionary that GetClassName(int) and IconList
 * read. FancyButtonIcon is registered at index 0 on construction, so other enums need a different
 * start index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using QuaraNo.Cms.Portal;

namespace QuaraNo.Cms.Common
{
    public class CmsIconContainer
    {
        private Dictionary<int, string> cachedlist;
        private List<IconCollection> Collection { get; }

        public CmsIconContainer()
        {
            this.Collection = new List<IconCollection>();
            this.Register(typeof(FancyButtonIcon), 0);
        }

        /// <summary>
        /// Only reuse of the exact start index is checked, not overlapping ranges. Enum values must
        /// be int-backed, because GetRawConstantValue is cast to int. Example: a field with value 5
        /// registered at start index 1000 gets CmsId 1005.
        /// </summary>
        public virtual void Register(Type enumType, int startIndex)
        {
            lock (this)
            {

                if (enumType == null || !enumType.IsEnum)
                {
                    throw new Exception("Invalid icon enum type");
                }

                if (this.Collection.FirstOrDefault(i => i.StartIndex == startIndex) != null)
                {
                    throw new Exception("Start index already used");
                }

                FieldInfo[] fields = enumType.GetTypeInfo().GetFields();

                IEnumerable<FieldInfo> classes = fields.Where(f => f.GetCustomAttribute<CmsIconClassAttribute>() != null);

                var iconColl = new IconCollection()
                {
                    EnumType = enumType,
                    StartIndex = startIndex,
                    Classes = enumType.GetTypeInfo().GetFields()
                    .Where(f => f.GetCustomAttribute<CmsIconClassAttribute>() != null)
                    .Select(f => new IconClassModel()
                    {
                        EnumId = (int)f.GetRawConstantValue(),
                        CmsId = ((int)f.GetRawConstantValue() + startIndex),
                        CssClass = f.GetCustomAttribute<CmsIconClassAttribute>().ClassName
                    }).ToList()
                };

                this.Collection.Add(iconColl);

                // The dictionary is rebuilt from every collection and swapped in whole. TryAdd
                // keeps the first class seen for an ID, so when IDs overlap the earlier-registered
                // enum wins.
                var newDict = new Dictionary<int, string>();
                foreach (IconCollection ics in this.Collection)
                {
                    foreach (var grouping in ics.Classes.GroupBy(c => c.CmsId))
                    {
                        newDict.TryAdd(grouping.Key, grouping.First().CssClass);
                    }
                }
                cachedlist = newDict;
            }
        }

        /// <summary>
        /// Takes the offset CmsId; an ID not in the dictionary throws KeyNotFoundException.
        /// </summary>
        public virtual string GetClassName(int index) => this.cachedlist[index];

        /// <summary>
        /// Takes the enum's own value, without the start index. Returns null when T is unregistered
        /// or has no tagged field with that value.
        /// </summary>
        public virtual string GetClassName<T>(int index)
        {
            var coll = this.Collection.FirstOrDefault(i => i.EnumType == typeof(T));
            if (coll == null)
            {
                return null;
            }

            return coll.Classes.FirstOrDefault(c => c.EnumId == index)?.CssClass;
        }

        public virtual Dictionary<int, string> IconList() => this.cachedlist;

    }


    public class IconClassModel
    {
        public int EnumId { get; set; }
        public int CmsId { get; set; }
        public string CssClass { get; set; }
    }

    public class IconCollection
    {
        public Type EnumType { get; set; }
        public int StartIndex { get; set; }
        public List<IconClassModel> Classes { get; set; }
    }
}
