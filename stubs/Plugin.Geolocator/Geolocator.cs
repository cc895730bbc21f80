// Stand-in for Xam.Plugin.Geolocator (Plugin.Geolocator), which NuGet does not serve.
// GetPositionAsync is the phone's GPS: the position that the setting PHONE_GPS (environment,
// "latitude,longitude") holds, by default Gulshan, Dhaka, stamped with the time of the fix.
// GetAddressesForPositionAsync is the map service: the nearest entry of places.csv, shipped here, within
// about 20 km (0.2 degree); farther from all of them, as at sea, it finds no address.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public class Address
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string SubLocality { get; set; }
        public string Locality { get; set; }
        public string CountryCode { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new Geolocator();
    }

    public class Geolocator
    {
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            string[] setting = (Environment.GetEnvironmentVariable("PHONE_GPS") ?? "23.7808,90.4165").Split(',');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(setting[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(setting[1], CultureInfo.InvariantCulture),
                Timestamp = DateTimeOffset.UtcNow
            });
        }

        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null)
        {
            IEnumerable<Address> nearest = Places()
                .Select(p => (place: p, distance: Math.Pow(p.Latitude - position.Latitude, 2) + Math.Pow((p.Longitude - position.Longitude) * Math.Cos(position.Latitude * Math.PI / 180), 2)))
                .Where(p => p.distance < 0.2 * 0.2)
                .OrderBy(p => p.distance).Select(p => p.place)
                .Take(1);
            return Task.FromResult(nearest);
        }

        static List<Address> Places()
        {
            using (var reader = new StreamReader(typeof(Geolocator).Assembly.GetManifestResourceStream("places.csv")))
            {
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(1)
                    .Select(line => line.Trim().Split(','))
                    .Select(f => new Address
                    {
                        Latitude = double.Parse(f[0], CultureInfo.InvariantCulture),
                        Longitude = double.Parse(f[1], CultureInfo.InvariantCulture),
                        Thoroughfare = f[2],
                        SubThoroughfare = f[3] == "" ? null : f[3],
                        SubLocality = f[4],
                        Locality = f[5],
                        CountryCode = f[6]
                    }).ToList();
            }
        }
    }
}
