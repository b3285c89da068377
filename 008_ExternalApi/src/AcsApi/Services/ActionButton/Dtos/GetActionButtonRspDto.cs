/*
 * Returns action buttons grouped into lists under string keys, and exposes the dictionary it is
 * given directly as ActionButtons.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.ActionButton.Dtos
{
    public class GetActionButtonRspDto
    {
        public GetActionButtonRspDto(IDictionary<string, IList<ActionButtonDto>> actionButtons)
        {
            ActionButtons = actionButtons;
        }

        public IDictionary<string, IList<ActionButtonDto>> ActionButtons { get; }
    }
}
