/*
 * Refers to a camera by id, and optionally by name, with no version. The parameterless form leaves
 * id, version and name null.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras {

    [DataContract]
    public class MinimalCameraDto : DBDto {

        public MinimalCameraDto() : base(null, null){}

        public MinimalCameraDto(int id) : base(id, null){}

        public MinimalCameraDto(int id, string name)
            : base(id, null) {
            
            Name = name;
        }

        [DataMember]
        public string Name {
            get;
            private set;
        }
    }
}
