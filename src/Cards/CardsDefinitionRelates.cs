/*
 * Values for CardsDefinitionEntity.Relates and CartDefinitionAttribute.Related.
 */
using System.Reflection.Emit;

namespace QuaraNo.Cms.Cards
{
    public enum CardsDefinitionRelates
    {
        Item = 0,
        General = 1
    }
}
