/*
 * A serializable record of one snapshot: its provider, machine, source volume and path, id,
 * exposed path, the policies using it, and its creation time. IsOlderThan compares CreationTime
 * against the local clock to decide whether the snapshot has passed a maximum age.
 */
using System;
using System.Collections;

using renvaTix.Server.DataCollector;

namespace RemotingTypes
{
    [Serializable]
    public sealed class SnapshotInformationObject
    {
        private int                 m_SnapshotDbId;
        private Enums.SnapshotProvider        m_eType;
        private string              m_strMachineName;
        private string              m_strSourceVolume;
        private Guid                m_SnapshotId;
        private string              m_strExposedPath;
        /// <summary>
        /// This list stays null until the Policies setter assigns it.
        /// </summary>
        private ArrayList           m_PolicyUriList;
        private DateTime            m_dtCreationTime;
        private bool                m_bExclusivePolicyUser;
        private string              m_strPostExposeSharedAs;
        private string              m_strSourcePath;
        private Enums.PlatformType    m_eMachinePlatformId;

        public SnapshotInformationObject()
        {
        }

        /// <summary>
        /// A value of -1 means no age limit and always returns false. Otherwise the cutoff is now
        /// minus the given seconds, and a creation time at or before the cutoff counts as older.
        /// For example, with 3600 at 12:00, a snapshot created at exactly 11:00 returns true and
        /// one created at 11:30 returns false. Any other negative value moves the cutoff into the
        /// future, so -60 returns true for anything created up to a minute from now.
        /// </summary>
        public bool IsOlderThan(int iMaxAgeInSeconds)
        {
            if (iMaxAgeInSeconds == -1)
            {
                return false;   // Never older than 'no limit'
            }

            TimeSpan ts = new TimeSpan(
                0,
                0,
                iMaxAgeInSeconds);

            // DateTime.Now is local time, and CompareTo compares ticks without regard to Kind, so
            // CreationTime must be local for the result to be right.
            DateTime dtMaxAge = DateTime.Now.Subtract(ts);

            if (m_dtCreationTime.CompareTo(dtMaxAge) <= 0)
            {
                return true;    // It's older, so return true
            }

            return false;   // It's not older, so return false
        }

        public int SnapshotDbId
        {
            get { return (m_SnapshotDbId); }
            set { m_SnapshotDbId = value; }
        }

        public Enums.SnapshotProvider ProviderType
        {
            get { return (m_eType); }
            set { m_eType = value; }
        }

        public string MachineName
        {
            get { return (m_strMachineName); }
            set { m_strMachineName = value; }
        }

        public string SourceVolume
        {
            get { return (m_strSourceVolume); }
            set { m_strSourceVolume = value; }
        }

        public Guid SnapshotId
        {
            get { return (m_SnapshotId); }
            set { m_SnapshotId = value; }
        }

        public string ExposedPath
        {
            get { return (m_strExposedPath); }
            set { m_strExposedPath = value; }
        }

        public ArrayList Policies
        {
            get { return (m_PolicyUriList); }
            set { m_PolicyUriList = value; }
        }

        public DateTime CreationTime
        {
            get { return (m_dtCreationTime); }
            set { m_dtCreationTime = value; }
        }

        public bool ExclusivePolicyUser
        {
            get { return (m_bExclusivePolicyUser); }
            set { m_bExclusivePolicyUser = value; }
        }

        public string PostExposeSharedAs
        {
            get { return (m_strPostExposeSharedAs); }
            set { m_strPostExposeSharedAs = value; }
        }

        public string SourcePath
        {
            get { return (m_strSourcePath); }
            set { m_strSourcePath = value; }
        }

        public RemotingTypes.Enums.PlatformType MachinePlatformId
        {
            get { return (m_eMachinePlatformId); }
            set { m_eMachinePlatformId = value; }
        }
    }
}
