/*
 * Gathers the fields that the edit-event dialog shows into one immutable object, built from either
 * body-worn metadata or a timeline event model. Both constructors copy the server, camera, start
 * time, event type, brush, coordinates and description. They also wrap each assigned category DTO
 * in a new EventCategoryViewModel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.BodyWornMetadata;
using Client.Common.UI.Controls.TimeLine;
using Client.Configuration.EventCategories;
using WindowsClientApi.Services.EventCategories;

namespace Client.Views.Tab.Playback.Event
{
    public class EditEventDialogParameters
    {
        public EditEventDialogParameters(BodyWornMetadataInfo metadata)
        {
            ServerId = metadata.ServerId;
            // The camera name comes from the metadata's UserName rather than from a camera object.
            CameraName = metadata.UserName;
            // Stays null when the metadata has no recorded event type.
            EventTypeName = metadata.RecordedEventType?.Name;
            FillBrush = metadata.FillBrush;
            StartTime = metadata.LocalTime;
            CoordinatesOn = metadata.CoordinatesOn;
            CoordinatesOff = metadata.CoordinatesOff;
            Description = metadata.Description;
            // Each DTO is mapped through DtoToEventCategory, so the dialog works on view models
            // and not on raw DTOs.
            AssignedEventCategories = metadata.EventCategories.Convert(DtoToEventCategory);
        }

        public EditEventDialogParameters(EventModel model)
        {
            ServerId = model.Camera.ServerId;
            CameraName = model.Camera.Name;
            // StartInPage, not an absolute start, supplies the start time for timeline events.
            StartTime = model.StartInPage;
            EventTypeName = model.EventTypeName;
            FillBrush = model.FillBrush;
            CoordinatesOn=model.CoordinatesOn;
            CoordinatesOff=model.CoordinatesOff;
            Description=model.Description;
            AssignedEventCategories = model.EventCategories.Convert(DtoToEventCategory);
        }

        public ServerId ServerId { get; }
        public string CameraName { get; }
        public DateTime StartTime { get; }
        public string EventTypeName { get; }
        public Brush FillBrush { get; }
        public string CoordinatesOn { get; }
        public string CoordinatesOff { get; }
        public string Description { get; }
        public IReadOnlyList<EventCategoryViewModel> AssignedEventCategories { get; }

        /// <summary>
        /// Builds a new view model for each DTO on every call, so the two constructors never share
        /// category instances.
        /// </summary>
        private EventCategoryViewModel DtoToEventCategory(EventCategoryDto dto)
        {
            return new EventCategoryViewModel(dto);
        }
    }
}
