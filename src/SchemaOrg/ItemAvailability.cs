/*
 * Lists item availability states numbered 0 to 8; Discontinued is 0 and so is the value of an
 * unset field.
 */
namespace QuaraNo.Cms.SchemaOrg;
public enum ItemAvailability
{
    Discontinued = 0,
    InStock = 1,
    InStoreOnly = 2,
    LimitedAvailability = 3,
    OnlineOnly = 4,
    OutOfStock = 5,
    PreOrder = 6,
    PreSale = 7,
    SoldOut = 8
}
