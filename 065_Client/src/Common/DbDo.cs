/*
 * Represents a database-backed object for WPF binding, holding its server, database Id and Version
 * as dependency properties. A caller pushes a newer copy of the same object into Update. The
 * overridable UpdateObject checks the Ids and versions there and, when the version has advanced,
 * adopts it, after which Update raises Updated so listeners can refresh.
 */
using Telvonex.ClientCommunication.Servers;
using System;
using System.Globalization;
using System.Windows;

namespace Client.Common
{
    public abstract class DbDo : DependencyObject
    {
        public static readonly DependencyProperty ServerIdProperty =
            DependencyProperty.Register("ServerId", typeof(ServerId), typeof(DbDo));

        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id", typeof(int?), typeof(DbDo));

        public static readonly DependencyProperty VersionProperty =
            DependencyProperty.Register("Version", typeof(int?), typeof(DbDo));

        public event EventHandler<EventArgs> Updated;

        protected DbDo(){}
        /// <summary>
        /// ServerId can only be set here because its setter is private; the parameterless
        /// constructor leaves all three values unset.
        /// </summary>
        protected DbDo(int? id, int? version, ServerId serverId)
        {
            this.Id = id;
            this.Version = version;
            this.ServerId = serverId;
        }

        public ServerId ServerId
        {
            get { return (ServerId)GetValue(ServerIdProperty); }
            private set { SetValue(ServerIdProperty, value); }
        }

        public int? Id
        {
            get { return (int?)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public int? Version
        {
            get { return (int?)GetValue(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }

        /// <summary>
        /// An object without an Id is treated as not yet stored, whatever its Version.
        /// </summary>
        public bool IsNewDBObject()
        {
            return !this.Id.HasValue;
        }

        /// <summary>
        /// Will update this dependencyObject with values of the provided argumentDependencyObject
        /// </summary>
        /// <returns>False if dependencyObject version is same as this objects version.</returns>
        public bool Update(DbDo dependencyObject)
        {
            // Updated is raised only when UpdateObject reports a change, so a copy with the same
            // version produces no event.
            if (UpdateObject(dependencyObject))
            {
                OnUpdate();
                return true;
            }

            return false;
        }

        protected void OnUpdate()
        {
            var handler = Updated;
            handler?.Invoke(this, new EventArgs());
        }

        protected virtual bool UpdateObject(DbDo dependencyObject)
        {
            if (dependencyObject.Id != this.Id)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Cannot update a DO with a different Id. New id:{0}, old id:{1}, new type:{2}, old type:{3}",
                    dependencyObject.Id, this.Id, dependencyObject.GetType(), this.GetType()),
                    nameof(dependencyObject));
            }

            // A copy with no version cannot replace one that has a version; for example, this 3
            // against other null throws here.
            if (this.Version.HasValue && !dependencyObject.Version.HasValue)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Cannt update a DO when DO to update has a version set while the other DO does not. {0}",
                    nameof(dependencyObject)));
            }

            // Nullable comparison is false when either side is null, so this null against other 5
            // passes here and is adopted below.
            if (dependencyObject.Version < this.Version)
            {
                throw new DatabaseObjectVersionInvalidException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Cannot update a DO when DO to update has a version that is lower than the DO. New:{0}, Old:{1}",
                    dependencyObject.Version, this.Version));
            }

            // Equal versions, including both null, leave nothing to copy: 3 against 3 returns
            // false, 3 against 5 sets Version to 5 and returns true, and 5 against 3 already threw
            // above.
            if (this.Version == dependencyObject.Version)
            {
                return false;
            }

            this.Version = dependencyObject.Version;
            return true;
        }
    }
}
