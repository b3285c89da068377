/*
 * Static mappings between client alarm models and the DTOs exchanged with the server. Each method
 * returns null for null input, and a nested procedure is converted through the same class.
 */
using System.Linq;

using WindowsClientApi.Common.AlarmHandling;
using Client.Logs.Data;

namespace Client.Application.Alarms
{
    /// <summary>
    /// Class containing converter methods.
    /// </summary>
#pragma warning disable CA1506
    public static class DtoModelConverter
    {
        /// <summary>
        /// A null model gives null rather than throwing. Details stay null.
        /// </summary>
        public static AlarmDto ConvertToAlarmDto(AlarmLogModel alarmModel)
        {
            if (alarmModel == null)
            {
                return null;
            }

            // ServerId is cast explicitly to Guid for the DTO constructor, while Id and Version
            // pass through unchanged.
            var result = new AlarmDto((Guid)alarmModel.ServerId, alarmModel.Id, alarmModel.Version)
            {
                Timestamp = alarmModel.Timestamp,
                UserName = alarmModel.UserName,
                WindowsUserName = alarmModel.WindowsUser,
                ComputerName = alarmModel.ComputerName,
                Description = alarmModel.Description,
                Category = alarmModel.Category,
                AlarmType = alarmModel.AlarmType,
                Title = alarmModel.OriginalTitle
            };

            // Only each camera's DatabaseId is sent; a null CameraIds collection makes Select
            // throw ArgumentNullException.
            result.CameraIds = alarmModel.CameraIds.Select(c => c.DatabaseId).ToList();
            // A missing procedure stays null through ToAlarmProcedureDto.
            result.AlarmProcedure = ToAlarmProcedureDto(alarmModel.AlarmProcedure);
            result.Acknowledged = alarmModel.Acknowledged;
            result.ComponentName = alarmModel.ComponentName;

            return result;
        }

        public static AlarmProcedure ToAlarmProcedure(AlarmProcedureDto alarmProcedureDto)
        {
            if (alarmProcedureDto == null)
            {
                return null;
            }

            // The server id comes from the DTO, so the model belongs to the server that sent it.
            return new AlarmProcedure(alarmProcedureDto.Id, alarmProcedureDto.Version, alarmProcedureDto.ServerId)
            {
                FileName = alarmProcedureDto.FileName
            };
        }

        public static AlarmProcedureDto ToAlarmProcedureDto(AlarmProcedure alarmProcedure)
        {
            if (alarmProcedure == null)
            {
                return null;
            }

            // The DTO takes only Id, Version and FileName; the model's ServerId is not carried
            // over.
            return new AlarmProcedureDto(alarmProcedure.Id, alarmProcedure.Version)
            {
                FileName = alarmProcedure.FileName
            };
        }
    }
}
