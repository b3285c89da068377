/*
 * Holds string-keyed timestamps in a record; the dictionary starts empty unless an object
 * initializer replaces it.
 */
using System.Collections.Generic;

namespace Telvonex.Vehicle.Data.Service.LicensePlate.Model {
    public record LatestEventsModel {
        public IDictionary<string, System.DateTime> LatestEvents { get; init; }

        public LatestEventsModel() {
            LatestEvents = new Dictionary<string, System.DateTime>();
        }
    }
}
