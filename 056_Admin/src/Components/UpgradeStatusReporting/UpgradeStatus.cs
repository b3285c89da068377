/*
 * Holds one snapshot of a database upgrade: whether it is running, whether a backup is in
 * progress, the versions involved and the progress range of the current phase. It also keeps a
 * private smoothed progress value that NextFakeProgress advances on each call, so a display can
 * keep moving between registry snapshots. That value is the only state that changes after
 * construction, and equality ignores it.
 */
using System;

namespace Admin.Components.UpgradeStatusReporting
{
    public class UpgradeStatus : IEquatable<UpgradeStatus>
    {
        /// <summary>
        /// Not-upgrading state. With ProgressPercent 0 and NextProgressPercent 100,
        /// NextFakeProgress works over a span of 0 to 75.
        /// </summary>
        public UpgradeStatus()
        {
            IsUpgrading = false;
            IsBackingUp = false;
            NextProgressPercent = 100;
        }

        public UpgradeStatus(
            bool isBackingUp,
            int currentDatabaseVersion,
            int upgradeStartVersion,
            int upgradeTargetVersion,
            int progressPercent,
            int nextProgressPercent)
        {
            IsUpgrading = true;
            IsBackingUp = isBackingUp;
            CurrentDatabaseVersion = currentDatabaseVersion;
            UpgradeStartVersion = upgradeStartVersion;
            UpgradeTargetVersion = upgradeTargetVersion;
            ProgressPercent = progressPercent;
            // Smoothed progress starts at the reported percentage, so a new snapshot resets the
            // animation.
            fakeProgress = progressPercent;
            NextProgressPercent = nextProgressPercent;
        }

        public bool IsUpgrading { get; private set; }
        public bool IsBackingUp { get; private set; }
        public int CurrentDatabaseVersion { get; private set; }
        public int UpgradeStartVersion { get; private set; }
        public int UpgradeTargetVersion { get; private set; }
        public int ProgressPercent { get; private set; }
        public int NextProgressPercent { get; private set; }

        public int Phase
        {
            // One-based phase index. For example, start 10 and current 11 give phase 2, and with
            // target 13 PhaseCount is 3.
            get { return CurrentDatabaseVersion - UpgradeStartVersion + 1; }
        }

        public int PhaseCount
        {
            get { return UpgradeTargetVersion - UpgradeStartVersion; }
        }

        public int FakeProgress
        {
            get { return (int)fakeProgress; }
        }

        private const double FakeProgressSpeed = 0.025;
        private const double MaxFakeProgress = 0.75;

        private double fakeProgress;

        /// <summary>
        /// Moves the smoothed value 2.5% of the remaining distance toward 75% of the phase span, so
        /// it approaches that cap in ever smaller steps. Example: ProgressPercent 20,
        /// NextProgressPercent 40 and fakeProgress 20 give a cap of 35 and a step of 0.375, so the
        /// new value is 20.375, which is returned as 20 by truncation.
        /// </summary>
        public int NextFakeProgress()
        {
            var phaseWidth = NextProgressPercent - ProgressPercent;
            var maxProgress = ProgressPercent + phaseWidth * MaxFakeProgress;
            var range = maxProgress - fakeProgress;
            fakeProgress += range * FakeProgressSpeed;
            return (int) fakeProgress;
        }

        /// <summary>
        /// Compares every stored public value but not the smoothed progress, so two statuses that
        /// differ only in animation state are equal.
        /// </summary>
        public bool Equals(UpgradeStatus other)
        {
            if (IsUpgrading != other.IsUpgrading)
            {
                return false;
            }
            if (IsBackingUp != other.IsBackingUp)
            {
                return false;
            }
            if (UpgradeStartVersion != other.UpgradeStartVersion)
            {
                return false;
            }
            if (UpgradeTargetVersion != other.UpgradeTargetVersion)
            {
                return false;
            }
            if (CurrentDatabaseVersion != other.CurrentDatabaseVersion)
            {
                return false;
            }
            if (ProgressPercent != other.ProgressPercent)
            {
                return false;
            }
            if (NextProgressPercent != other.NextProgressPercent)
            {
                return false;
            }
            return true;
        }
    }
}
