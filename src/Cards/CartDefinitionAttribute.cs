/*
 * A class attribute, allowed once per class and not inherited, that carries either a numeric or a
 * string authorization, plus a Related value.
 */
using System;

namespace QuaraNo.Cms.Cards
{
    [AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CartDefinitionAttribute : Attribute
    {
        public CartDefinitionAttribute()
        {

        }

        public CartDefinitionAttribute(UInt32 fkAuthorization)
        {
            this.FkAuthorization = fkAuthorization;
        }

        public CartDefinitionAttribute(String authorization)
        {
            this.Authorization = authorization;
        }

        /// <summary>
        /// Each constructor sets at most one of FkAuthorization and Authorization, and the
        /// parameterless one sets neither. The private setters keep it that way after construction.
        /// </summary>
        public UInt32? FkAuthorization { get; private set; }
        public String Authorization { get; private set; }

        public CardsDefinitionRelates Related { get; set; }  
    }
}
