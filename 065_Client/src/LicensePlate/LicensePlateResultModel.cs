/*
 * Wraps one license plate DTO as a change-notifying row holding plate, country, timestamp and
 * source. It also supplies those four values as text candidates for filtering.
 */
using System;
using System.Globalization;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Video.LicensePlate;

namespace Client.LicensePlate
{
    public class LicensePlateResultModel : Notifier, IFilterable
    {
        public LicensePlateResultModel(LicensePlateDto dto)
        {
            Timestamp = dto.TimeStamp;
            Country = dto.Country;
            LicensePlate = dto.LicensePlate;
            Source = dto.Source;
        }

        public string LicensePlate
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Country
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public DateTime Timestamp
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        public string Source
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public object[] GetFilterableObjects()
        {
            // The timestamp is converted to local time and formatted with the current culture, so
            // filters compare against that string rather than the raw DateTime.
            return new object[] { LicensePlate, Country, Timestamp.ToLocalTime().ToString(CultureInfo.CurrentCulture), Source };
        }
    }
}
