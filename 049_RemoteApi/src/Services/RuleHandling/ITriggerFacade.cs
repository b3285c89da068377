/*
 * Defines a WCF service contract for managing triggers remotely. Clients can list all triggers, or
 * only IO or motion detection triggers, and can add, remove or update a trigger passed as a
 * TriggerDto.
 */
using System.Collections.Generic;
using System.ServiceModel;
using WindowsClientApi.Services.RuleHandling.Triggers;
 
namespace WindowsClientApi.Services.RuleHandling
{
    [ServiceContract]
    public interface ITriggerFacade
    {
        [OperationContract]
        IList<TriggerDto> GetAllTriggers();

        [OperationContract]
        IList<IOTriggerDto> GetAllIOTriggers();

        [OperationContract]
        IList<MotionDetectionTriggerDto> GetAllMotionDetectionTriggers();

        [OperationContract]
        void AddTrigger(TriggerDto trigger);

        [OperationContract]
        void RemoveTrigger(TriggerDto trigger);

        [OperationContract]
        void UpdateTrigger(TriggerDto trigger);
    }
}
