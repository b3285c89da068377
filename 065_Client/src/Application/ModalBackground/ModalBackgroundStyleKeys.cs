/*
 * Exposes the resource key string under which the default modal background style is looked up.
 */
namespace Client.Application.ModalBackground {
    public static class ModalBackgroundStyleKeys {
        #region Public properties
        public static string ModalBackgroundDefaultStyleKey => @"ModalBackgroundDefaultStyleKey";
        #endregion
    }
}
