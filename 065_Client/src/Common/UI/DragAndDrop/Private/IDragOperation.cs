/*
 * Defines one drag step. It receives the source element, a DataObject that carries the payload,
 * and the allowed effects, and it returns nothing, so any outcome stays inside the implementation.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.Threading;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.UI.UIHelpers;
using Client.Tabs;
using Client.Views;
using Client.Views.Map;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Client.Common.UI.DragAndDrop.Private
{
    internal interface IDragOperation
    {
        void Execute(DependencyObject source, DataObject data, DragDropEffects allowedEffects);
    }
}
