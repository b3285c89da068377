/*
 * Small result carriers for data contracts that hold identifying strings and, in the generic
 * ResultDto, a typed result. They don't derive from Dto, so unlike most transfer objects here they
 * carry no server id. Private setters fix each value at construction, and the data contract
 * serializer fills the members on deserialization.
 */
#region Import Directives
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    [DataContract]
    public class ResultPostedDto
    {
        public ResultPostedDto(string id)
        {
            Id = id;
        }

        [DataMember]
        public string Id { get; private set; }
    }

    [DataContract]
    public class ResultDto
    {
        public ResultDto(string resultsId)
        {
            ResultsId = resultsId;
        }

        [DataMember]
        public string ResultsId { get; private set; }
    }

    [DataContract]
    public class ResultDto<T> : ResultDto
    {
        /// <summary>
        /// The results id is stored by the base constructor, so an instance serializes both
        /// ResultsId and Result.
        /// </summary>
        public ResultDto(string resultsId, T result)
            : base(resultsId)
        {
            Result = result;
        }

        [DataMember]
        public T Result { get; private set; }
    }
    [DataContract]
    public class ResultsDto<T>
    {
        public ResultsDto(string resultsId, string clientId)
        {
            ResultsId = resultsId;
            ClientId = clientId;
        }

        [DataMember]
        public string ResultsId { get; private set; }
        [DataMember]
        public string ClientId { get; private set; }
    }
}
