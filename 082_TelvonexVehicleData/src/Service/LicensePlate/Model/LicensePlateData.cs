/*
 * Describes one license plate detection and its validation rules through data annotations.
 * DeviceId, LicensePlateText, OccurrenceTime and State are required, and the other fields are
 * optional and length-limited.
 */
using Telvonex.Vehicle.Data.Common.DataValidation;
using System;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Vehicle.Data.Service.LicensePlate.Model
{
    public class LicensePlateData
    {
        [Required]
        [StringLength(128, MinimumLength = 1)]
        public string DeviceId { get; set; }

        [Required]
        [StringLength(16, MinimumLength = 1)]
        public string LicensePlateText { get; set; }

        [Required]
        [NotFutureOrDefaultDateTime]
        public DateTime OccurrenceTime { get; set; }

        /// <summary>
        /// Only the exact lowercase values new, update, lost and unknown pass, so the 16-character
        /// limit never decides the result.
        /// </summary>
        [Required]
        [StringLength(16)]
        [RegularExpression("^(new|update|lost|unknown)$", ErrorMessage = "Invalid state.")]
        public string State { get; set; }

        [StringLength(64)]
        public string CarId { get; set; }

        [StringLength(128)]
        public string? Direction { get; set; }

        [StringLength(128)]
        public string? List { get; set; }

        [StringLength(128)]
        public string? AreaOfInterest { get; set; }

        /// <summary>
        /// Requires two or three uppercase letters, so SE or USA pass and se fails.
        /// </summary>
        [StringLength(64)]
        [RegularExpression("^[A-Z]{2,3}$", ErrorMessage = "Invalid country code.")]
        public string? Country { get; set; }

        [StringLength(64)]
        public string? Region { get; set; }

        [StringLength(64)]
        public string? Access { get; set; }

        [StringLength(64)]
        public string? VehicleColor { get; set; }

        [StringLength(64)]
        public string? VehicleType { get; set; }

        [StringLength(1024)]
        public string? Description { get; set; }

        /// <summary>
        /// Allows up to 1,048,576 characters from the base64 alphabet plus padding. The pattern
        /// checks characters only, so decoding can still fail later when the image is saved.
        /// </summary>
        [StringLength(1024 * 1024)]
        [RegularExpression("^[A-Za-z0-9+/=]*$", ErrorMessage = "Invalid base64 image.")]
        public string? LicensePlateImage { get; set; }

        [StringLength(64)]
        public string? VehicleMake { get; set; }

        [StringLength(64)]
        public string? VehicleModel { get; set; }
    }
}
