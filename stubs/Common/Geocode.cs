// Stands in for the missing QuaraNo.Common library: geographic coordinate.
namespace QuaraNo.Common.Geocode;

public class Coordinate
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}
