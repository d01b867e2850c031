/*
 * Unit codes with explicit integers from 0 to 13, so values don't depend on member order.
 */
namespace dalraRa.ReportTemplates
{
  //: For the area units.
  public enum Units
  {
    esriUnknownUnits = 0,
    esriInches = 1,
    esriPoints = 2,
    esriFeet = 3,
    esriYards = 4,
    esriMiles = 5,
    esriNauticalMiles = 6,
    esriMillimeters = 7,
    esriCentimeters = 8,
    esriMeters = 9,
    esriKilometers = 10,
    esriDecimalDegrees = 11,
    esriDecimeters = 12,
    /// <summary>
    /// Highest value, listed after every real unit.
    /// </summary>
    esriUnitsLast = 13,
  }
}
