namespace WindowsClientApi.VideoSourceHandling.Events
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A kind of recorded event (manual, motion, action rule ...) as the server names and colours it.
    /// </summary>
    [DataContract]
    public class RecordedEventTypeDto
    {
        public RecordedEventTypeDto(int id, string name, string title, string description, string color)
        {
            this.Id = id;
            this.Name = name;
            this.Title = title;
            this.Description = description;
            this.Color = color;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Color { get; set; }
    }
}
