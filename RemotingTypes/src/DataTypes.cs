/*
 * Serializable data carriers for report scope paths and for schedules. ReportScopePathObject and
 * Schedule are plain property bags whose fields start at their type defaults.
 * ReportScopePathArrayList accepts only ReportScopePathObject items or null through Add.
 * ScheduleGroupObject owns an array of Schedule objects, and ResizeSchedules rebuilds that array
 * so each entry's Index matches its position.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters;
using System.IO;

using renvaTix.Server.DataCollector;


namespace RemotingTypes
{
    [Serializable]
    public sealed class ReportScopePathObject
    {
        private int m_iPathId;
        private string m_strPath;
        private int m_iPathType;
        private int m_iGroupId;

        public ReportScopePathObject()
        {
        }

        public int PathId
        {
            get { return m_iPathId; }
            set { m_iPathId = value; }
        }
        public string Path
        {
            get { return m_strPath; }
            set { m_strPath = value; }
        }
        public int PathType
        {
            get { return m_iPathType; }
            set { m_iPathType = value; }
        }
        public int GroupId
        {
            get { return m_iGroupId; }
            set { m_iGroupId = value; }
        }
    }

    [Serializable]
    public sealed class ReportScopePathArrayList : ArrayList
    {
        public ReportScopePathArrayList()
        {
        }

        /// <summary>
        /// A non-null value that is not a ReportScopePathObject throws InvalidOperationException
        /// before anything is stored. Null skips the check and is added like any other item.
        /// </summary>
        public override int Add(object value)
        {
            if (value != null)
            {
                // A value is rejected only when both its runtime type and its UnderlyingSystemType
                // differ from ReportScopePathObject. Because that class is sealed, no subclass
                // instance can pass, so only exact instances get through.
                if (value.GetType() != typeof(ReportScopePathObject) &&
                    value.GetType().UnderlyingSystemType != typeof(ReportScopePathObject))
                {
                    throw new InvalidOperationException();
                }
            }
            return base.Add(value);
        }
    }

	/// <summary>
	/// Holds the timing of one schedule. The object stores whatever values it is given and does not
	/// check that StartTime comes before EndTime.
	/// </summary>
	[Serializable]
	public class Schedule
	{
		private int			m_iScheduleGroupId;
		private int			m_iScheduleId;				// database id of the schedule (schedule_id)
		private int			m_iIndex;					// Index into ListView Object
		private int			m_iDuration;
		private int			m_iFrequency;
		private int			m_iModifier;
		private bool		m_bRepeat;
		private int			m_iRepeatFrequency;
		private int			m_iRepeatModifier;
		private bool		m_bCancel;
		private DateTime	m_dtStartTime;
		private DateTime	m_dtEndTime;

        public Schedule()
		{
		}

		public int ScheduleGroupId
		{
			set
			{
				m_iScheduleGroupId = value;
			}
			get
			{
				return (m_iScheduleGroupId);
			}
		}

		public int ScheduleId
		{
			set
			{
				m_iScheduleId = value;
			}
			get
			{
				return (m_iScheduleId);
			}
		}

		public int Index
		{
			set
			{
				m_iIndex = value;
			}
			get
			{
				return (m_iIndex);
			}
		}

		public int Duration
		{
			set
			{
				m_iDuration = value;
			}
			get
			{
				return (m_iDuration);
			}
		}

		public int Frequency
		{
			set
			{
				m_iFrequency = value;
			}
			get
			{
				return (m_iFrequency);
			}
		}

		public int Modifier
		{
			set
			{
				m_iModifier = value;
			}
			get
			{
				return (m_iModifier);
			}
		}
		public bool Repeat
		{
			set
			{
				m_bRepeat = value;
			}
			get
			{
				return (m_bRepeat);
			}
		}

		public int RepeatFrequency
		{
			set
			{
				m_iRepeatFrequency = value;
			}
			get
			{


				return (m_iRepeatFrequency);
			}
		}

		public int RepeatModifier
		{
			set
			{
				m_iRepeatModifier = value;
			}
			get
			{
				return (m_iRepeatModifier);
			}
		}

		public bool Cancel
		{
			set
			{
				m_bCancel = value;
			}
			get
			{
				return (m_bCancel);
			}
		}

		public DateTime StartTime
		{
			set
			{
				m_dtStartTime = value;
			}
			get
			{
				return (m_dtStartTime);
			}
		}

		public DateTime EndTime
		{
			set
			{
				m_dtEndTime = value;
			}
			get
			{
				return (m_dtEndTime);
			}
		}
	}

    /// <summary>
    /// No constructor is declared, so Schedules stays null until it is assigned or ResizeSchedules
    /// is called.
    /// </summary>
    [Serializable]
    public class ScheduleGroupObject
    {
        private Schedule[]  m_arrSchedules;
        private bool        m_bEnabled;
        private int         m_Id;
        private Guid        m_Guid;

        public Schedule[] Schedules
        {
            get { return m_arrSchedules; }
            set { m_arrSchedules = value; }
        }

        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public Guid UID
        {
            get { return m_Guid; }
            set { m_Guid = value; }
        }

        /// <summary>
        /// Any existing schedules are discarded rather than kept or extended. A count of 0 leaves
        /// Schedules null instead of an empty array, so callers must check for null. A negative
        /// count makes the array allocation throw OverflowException. For example, a count of 3
        /// yields three new Schedule objects with Index 0, 1 and 2, and every other field at its
        /// default.
        /// </summary>
        public void ResizeSchedules(int count)
        {
            if (count == 0)
            {
                m_arrSchedules = null;
                return;
            }

            m_arrSchedules = new Schedule[count];

            for (int i = 0; i < count; i++)
            {
                m_arrSchedules[i] = new RemotingTypes.Schedule();
                // The Index is set to the array slot so each schedule carries its own position
                // with it.
                m_arrSchedules[i].Index = i;
            }
        }
    }
}
