/*
 * Deserialises a GraphQL reply into GraphQlResponse<T> by hand with Newtonsoft's JObject. ReadData
 * picks the node list from a path chosen by T, and ReadErrors takes the top-level errors.
 * ParseError and ParseData then turn each node into an object. A missing or empty data or errors
 * section yields an empty array rather than null. A T other than the three handled types throws
 * ArgumentException, but only when data is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    /// <summary>
    /// Reads a GraphQL response whose data sits under a query-specific path, so it handles only
    /// Organization, Server and SecureRemoteAccessV2DataUsageDto as T. Read-only: writing throws.
    /// </summary>
    public class GraphQlConverter<T> : JsonConverter<GraphQlResponse<T>>
    {
        /// <summary>
        /// With CanWrite false, Newtonsoft does not use this converter when writing, so WriteJson
        /// is not reached through the serializer.
        /// </summary>
        public override bool CanWrite => false;

        public override GraphQlResponse<T> ReadJson(JsonReader reader, Type objectType, GraphQlResponse<T> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var receivedJson = JObject.Load(reader);
            // ToList enumerates the children of the returned token, so each element of the
            // returned array becomes one data node.
            var dataParser = ReadData(receivedJson).ToList();
            var errorParser = ReadErrors(receivedJson).ToList();

            var errors = new List<GraphQlError>();
            foreach (var error in errorParser)
            {
                errors.Add(ParseError(error));
            }

            var data = new List<T>();
            foreach (var dataNode in dataParser)
            {
                data.Add(ParseData(dataNode));
            }

            return new GraphQlResponse<T>
            {
                Errors = errors.ToArray(),
                Data = data.ToArray()
            };
        }

        public override void WriteJson(JsonWriter writer, GraphQlResponse<T> value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an empty array before checking T when data is null or has no values.
        /// </summary>
        private static JToken ReadData(JObject receivedJson)
        {
            var receivedData = receivedJson["data"];
            if (receivedData == null || !receivedData.HasValues)
            {
                return new JArray();
            }

            if (typeof(T) == typeof(Organization))
            {
                // Wrapping the nested organizations array in a JArray and taking element 0 gives
                // back that array, whose items become the data nodes.
                return new JArray(receivedData["organizations"]["organizations"])[0] ?? new JArray();
            }

            if (typeof(T) == typeof(Server))
            {
                // Same pattern as for organizations, here reading the cameraStations array under
                // cameraStationsInOrganization.
                return new JArray(receivedData["cameraStationsInOrganization"]["cameraStations"])[0] ?? new JArray();
            }

            if (typeof(T) == typeof(SecureRemoteAccessV2DataUsageDto))
            {
                // The data usage value is a single node, so it is wrapped in a new JArray; the
                // caller then sees exactly one data item and builds one DTO.
                return new JArray(receivedData["organizationDataUsage"]);
            }

            throw new ArgumentException("Converter does not support GraphQlResponse of type T", nameof(receivedJson));
        }

        private static JToken ReadErrors(JObject receivedJson)
        {
            var receivedErrors = receivedJson["errors"];
            if (receivedErrors == null || !receivedErrors.HasValues)
            {
                return new JArray();
            }

            // Wrapping and taking element 0 returns the errors array itself, so each error object
            // becomes one node for ParseError.
            return new JArray(receivedErrors)[0] ?? new JArray();
        }

        private static GraphQlError ParseError(JToken error)
        {
            // The error is built by hand, so the Required setting on GraphQlError.Message is not
            // enforced here; a missing message casts to null.
            return new GraphQlError
            {
                Message = (string)error["message"],
                Extensions = new GraphQlErrorExtensions
                {
                    Code = (string)error["extensions"]["code"]
                }
            };
        }

        private static T ParseData(JToken data)
        {
            // The (T)(object) casts below let a concrete instance be returned as the generic T
            // once the typeof check has matched.
            if (typeof(T) == typeof(Organization))
            {
                return (T)(object)new Organization
                {
                    Arn = (string)data["arn"],
                    Name = (string)data["name"],
                    CreatedAt = (string)data["createdAt"]
                };
            }

            if (typeof(T) == typeof(Server))
            {
                return (T)(object)new Server
                {
                    // Only the name field is mapped for a server.
                    Name = (string)data["name"]
                };
            }

            if (typeof(T) == typeof(SecureRemoteAccessV2DataUsageDto))
            {
                // ToObject uses a default serializer rather than the one passed to ReadJson, so
                // the DTO's own attributes decide the mapping.
                return data.ToObject<T>();
            }

            throw new ArgumentException("Converter does not support GraphQlResponse of type T", nameof(data));
        }
    }
}
