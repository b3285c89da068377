/*
 * Converts action rules and schedules between their in-memory objects and LINQ to XML elements, in
 * both directions. The two public Create methods build a ScheduleList or ActionRuleList element
 * from objects, delegating each rule's events, actions, conditions and schedule id references to
 * private helpers. The two public Parse methods look for those list elements among the direct
 * children of a given element and rebuild the objects with matching private Parse helpers. Writer
 * and reader share the element name constants, and reading finds child elements by name, not by
 * position. Optional parts that are absent come back from the parse helpers as null.
 */
namespace Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    ///     Creates and parses action rules to and from XML.
    /// </summary>
    internal static class ActionRuleXmlParser
    {
        private const string ActionRuleListElement = "ActionRuleList";
        private const string ActionRuleElement = "ActionRule";
        private const string IsEnabledElement = "IsEnabled";
        private const string ActivationTimeoutElement = "ActivationTimeout";
        private const string StartEventElement = "StartEvent";
        private const string TopicFilterElement = "TopicFilter";
        private const string MessageFilterElement = "MessageFilter";
        private const string ConditionListElement = "ConditionList";
        private const string ConditionElement = "Condition";
        private const string PrimaryActionElement = "PrimaryAction";
        private const string ActionTemplateElement = "ActionTemplate";
        private const string FallbackActionElement = "FallbackAction";
        /// <summary>
        /// ScheduleList and Schedule are used in two shapes: at top level each Schedule carries Id,
        /// Name and ScheduleDefinition, while inside an ActionRule each Schedule carries only an
        /// Id.
        /// </summary>
        private const string ScheduleListElement = "ScheduleList";
        private const string ScheduleElement = "Schedule";
        private const string ScheduleDefinitionElement = "ScheduleDefinition";
        private const string IdElement = "Id";
        private const string NameElement = "Name";
        private const string ValueElement = "Value";
        private const string ParameterElement = "Parameter";
        private const string ParameterListElement = "ParameterList";

        /// <summary>
        ///     Creates a list of schedules as an XML element.
        /// </summary>
        /// <param name="schedules">List of schedule.</param>
        /// <returns>Action rule XML element.</returns>
        public static XElement CreateXmlScheduleList(IEnumerable<Schedule> schedules)
        {
            XElement scheduleList = new XElement(ScheduleListElement);

            // An empty sequence yields an empty ScheduleList element; a null sequence throws in
            // the foreach.
            foreach (var schedule in schedules)
            {
                XElement scheduleElement = new XElement(ScheduleElement);

                scheduleElement.Add(new XElement(IdElement, schedule.Id));
                scheduleElement.Add(new XElement(NameElement, schedule.Name));
                scheduleElement.Add(new XElement(ScheduleDefinitionElement, schedule.ScheduleDefinition));

                scheduleList.Add(scheduleElement);
            }

            return scheduleList;
        }

        /// <summary>
        ///     Creates a list of action rules as an XML element.
        /// </summary>
        /// <param name="actionRules">List of action rules.</param>
        /// <returns>Action rule XML element.</returns>
        public static XElement CreateXmlActionList(IEnumerable<ActionRule> actionRules)
        {
            XElement actionRuleList = new XElement(ActionRuleListElement);

            foreach (var actionRule in actionRules)
            {
                XElement actionRuleElement = new XElement(ActionRuleElement);

                actionRuleElement.Add(new XElement(NameElement, actionRule.Name));
                // The bool is written through XmlConvert, so the element text is "true" or
                // "false".
                actionRuleElement.Add(new XElement(IsEnabledElement, actionRule.IsEnabled));
                // A null ActivationTimeout adds no content, leaving an empty ActivationTimeout
                // element rather than omitting it.
                actionRuleElement.Add(new XElement(ActivationTimeoutElement, actionRule.ActivationTimeout));

                // StartEvent, PrimaryAction and FailoverAction are optional: when null their
                // element is left out, and the parse helpers turn that absence back into null.
                if (actionRule.StartEvent is not null)
                {
                    actionRuleElement.Add(CreateXmlEvent(actionRule.StartEvent, StartEventElement));
                }

                // ConditionList and the rule's ScheduleList are always written, even when empty;
                // their helpers iterate the lists, so both lists must be non-null.
                actionRuleElement.Add(CreateXmlConditionList(actionRule));

                if (actionRule.PrimaryAction is not null)
                {
                    actionRuleElement.Add(CreateXmlAction(actionRule.PrimaryAction, PrimaryActionElement));
                }

                if (actionRule.FailoverAction is not null)
                {
                    // The failover action is stored under the FallbackAction element name, and
                    // ParseActionRules reads it back from that same name.
                    actionRuleElement.Add(CreateXmlAction(actionRule.FailoverAction, FallbackActionElement));
                }

                actionRuleElement.Add(CreateXmlScheduleIdList(actionRule));

                actionRuleList.Add(actionRuleElement);
            }

            return actionRuleList;
        }

        /// <summary>
        ///     Parses schedules from XML.
        /// </summary>
        /// <param name="xmlContent">XML element containing the schedules.</param>
        /// <returns>Schedules.</returns>
        public static IList<Schedule> ParseSchedules(XElement xmlContent)
        {
            IList<Schedule> schedules = new List<Schedule>();
            // Element looks only at direct children, so a ScheduleList nested inside an ActionRule
            // is not picked up here. Without a top-level ScheduleList the result is an empty list,
            // never null.
            var scheduleList = xmlContent.Element(ScheduleListElement);
            if (scheduleList is not null)
            {
                schedules = scheduleList.Elements(ScheduleElement).Select(
                    s => new Schedule(
                        XmlHelper.GetElementValue<string>(s, IdElement),
                        XmlHelper.GetElementValue<string>(s, NameElement),
                        XmlHelper.GetElementValue<string>(s, ScheduleDefinitionElement))).ToList();
            }

            return schedules;
        }

        /// <summary>
        ///     Parses action rules from XML.
        /// </summary>
        /// <param name="xmlContent">XML element containing the action rules.</param>
        /// <returns>Action rules.</returns>
        public static IList<ActionRule> ParseActionRules(XElement xmlContent)
        {
            IList<ActionRule> actionRules = new List<ActionRule>();

            var actionRuleList = xmlContent.Element(ActionRuleListElement);

            if (actionRuleList is not null)
            {
                // Each ActionRule element becomes one ActionRule in document order. The
                // constructor takes the primary and fallback actions before the start event and
                // conditions, a different order from the one CreateXmlActionList writes, which
                // works because every child is looked up by name.
                actionRules = actionRuleList.Elements(ActionRuleElement).Select(
                    actionRuleElement => new ActionRule(
                        XmlHelper.GetElementValue<string>(actionRuleElement, NameElement),
                        XmlHelper.GetElementValue<bool>(actionRuleElement, IsEnabledElement),
                        ParseXmlAction(actionRuleElement, PrimaryActionElement),
                        ParseXmlAction(actionRuleElement, FallbackActionElement),
                        ParseXmlEvent(actionRuleElement, StartEventElement),
                        ParseXmlConditionList(actionRuleElement),
                        ParseXmlScheduleIds(actionRuleElement),
                        XmlHelper.GetElementNullableValue<int>(actionRuleElement, ActivationTimeoutElement))).ToList();
            }

            return actionRules;
        }

        /// <summary>
        /// Writes an event under the element name the caller passes (StartEvent or Condition) with
        /// TopicFilter and MessageFilter children; ParseXmlEvent and ParseXmlConditionList read
        /// those same two children.
        /// </summary>
        private static XElement CreateXmlEvent(Event e, string elementName)
        {
            XElement eventElement = new XElement(elementName);
            eventElement.Add(new XElement(TopicFilterElement, e.TopicFilter));
            eventElement.Add(new XElement(MessageFilterElement, e.MessageFilter));

            return eventElement;
        }

        private static XElement CreateXmlConditionList(ActionRule actionRule)
        {
            XElement conditionListElement = new XElement(ConditionListElement);

            // Conditions must be non-null here; an empty list gives an empty ConditionList
            // element.
            foreach (Event condition in actionRule.Conditions)
            {
                conditionListElement.Add(CreateXmlEvent(condition, ConditionElement));
            }

            return conditionListElement;
        }

        private static XElement CreateXmlScheduleIdList(ActionRule actionRule)
        {
            // Unlike CreateXmlScheduleList, each Schedule child written here holds only an Id,
            // with no Name or ScheduleDefinition.
            XElement scheduleListElement = new XElement(ScheduleListElement);

            foreach (string scheduleId in actionRule.ScheduleIds)
            {
                XElement scheduleElement = new XElement(ScheduleElement);
                scheduleElement.Add(new XElement(IdElement, scheduleId));
                scheduleListElement.Add(scheduleElement);
            }

            return scheduleListElement;
        }

        private static XElement CreateXmlAction(Action action, string elementName)
        {
            XElement actionElement = new XElement(elementName);
            actionElement.Add(new XElement(IdElement, action.Id));
            actionElement.Add(new XElement(NameElement, action.Name));
            actionElement.Add(new XElement(ActionTemplateElement, action.TemplateType));

            // ParameterList is written only when Parameters is non-null. An empty dictionary still
            // produces an empty ParameterList, which ParseXmlAction reads back as an empty
            // dictionary rather than null.
            if (action.Parameters is not null)
            {
                XElement parameterList = new XElement(ParameterListElement);

                foreach (var parameter in action.Parameters)
                {
                    XElement parameterElement = new XElement(ParameterElement);
                    parameterElement.Add(new XElement(NameElement, parameter.Key));
                    parameterElement.Add(new XElement(ValueElement, parameter.Value));
                    parameterList.Add(parameterElement);
                }

                actionElement.Add(parameterList);
            }

            return actionElement;
        }

        /// <summary>
        /// Returns null when the named child (PrimaryAction or FallbackAction) is absent, so a
        /// parsed rule may lack either action.
        /// </summary>
        private static Action ParseXmlAction(XElement parentContent, string elementName)
        {
            var actionElement = parentContent.Element(elementName);
            if (actionElement is null)
            {
                return null;
            }

            IDictionary<string, string> parameters;

            var paramList = actionElement.Element(ParameterListElement);
            if (paramList is not null)
            {
                // ToDictionary throws ArgumentException if two Parameter elements share a Name, so
                // parameter names must be unique within one action.
                parameters = paramList.Elements(ParameterElement).ToDictionary(
                    element => XmlHelper.GetElementValue<string>(element, NameElement),
                    element => XmlHelper.GetElementValue<string>(element, ValueElement));
            }
            else
            {
                // A missing ParameterList becomes null, not an empty dictionary, so
                // CreateXmlAction will again omit it.
                parameters = null;
            }

            return new Action(
                XmlHelper.GetElementValue<string>(actionElement, IdElement),
                XmlHelper.GetElementValue<string>(actionElement, NameElement),
                XmlHelper.GetElementValue<string>(actionElement, ActionTemplateElement),
                parameters);
        }

        private static Event ParseXmlEvent(XElement parentContent, string elementName)
        {
            var eventElement = parentContent.Element(elementName);
            if (eventElement is null)
            {
                return null;
            }

            return new Event(
                XmlHelper.GetElementValue<string>(eventElement, TopicFilterElement),
                XmlHelper.GetElementValue<string>(eventElement, MessageFilterElement));
        }

        /// <summary>
        /// A missing ConditionList gives null, while a present but empty one gives an empty list.
        /// </summary>
        private static IList<Event> ParseXmlConditionList(XElement parentContent)
        {
            var conditionListElement = parentContent.Element(ConditionListElement);
            if (conditionListElement is null)
            {
                return null;
            }

            return conditionListElement.Elements(ConditionElement)
                .Select(
                    eventElement => new Event(
                        XmlHelper.GetElementValue<string>(eventElement, TopicFilterElement),
                        XmlHelper.GetElementValue<string>(eventElement, MessageFilterElement))).ToList();
        }

        /// <summary>
        /// Same null-versus-empty rule as the condition list: null only when the rule has no
        /// ScheduleList child.
        /// </summary>
        private static IList<string> ParseXmlScheduleIds(XElement parentContent)
        {
            var conditionListElement = parentContent.Element(ScheduleListElement);
            if (conditionListElement is null)
            {
                return null;
            }

            // Only the Id of each Schedule child is read; any Name or ScheduleDefinition there is
            // ignored.
            return conditionListElement.Elements(ScheduleElement)
                .Select(eventElement => XmlHelper.GetElementValue<string>(eventElement, IdElement)).ToList();
        }
    }
}
