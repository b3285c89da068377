/*
 * Markup extension that loads the grab.cur cursor from the Client assembly's resources once and
 * hands the same Cursor object to every later use.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Client.Themes.Cursors
{
    public class GrabCursorExtension : MarkupExtension
    {
        static Cursor cursor;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (cursor != null)
            {
                return cursor;
            }

            var stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Client;component/Themes/Cursors/grab.cur", UriKind.Absolute))?.Stream;
            // With no stream, null is returned and the cache stays empty, so the next ProvideValue
            // tries the load again.
            if (stream == null)
            {
                return null;
            }
            cursor = new Cursor(stream);
            return cursor;
        }
    }
}
