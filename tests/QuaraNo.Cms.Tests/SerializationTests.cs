using Newtonsoft.Json;
using QuaraNo.Cms.Serialization;
using Xunit;

namespace QuaraNo.Cms.Tests;

public class SerializationTests
{
    enum Color { Red, Green }
    class Item { public string Name { get; set; } public Color Color { get; set; } }

    // J31: Json.NET defaults leave nulls out, write enums by name and still read numbers
    [Fact]
    public void JsonNetDefaultsWriteEnumNamesAndSkipNulls()
    {
        var helper = new CmsJsonNetSerializationHelper();
        Assert.Equal("{\"Color\":\"Green\"}", helper.SerializeObject(new Item { Color = Color.Green }));
        Assert.Equal(Color.Green, helper.DeserializeObject<Item>("{\"Color\":1}").Color);
    }
}
