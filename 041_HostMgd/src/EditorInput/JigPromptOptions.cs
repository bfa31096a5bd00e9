/*
 * Holds the settings for prompts shown during a jig drag and turns the drag outcome into a prompt
 * result. JigPromptOptions stores the cursor type and user input controls and maps a
 * HostEdJig.DragStatus onto a PromptResult. JigPromptGeometryOptions adds a base point. The angle,
 * distance, point and string subclasses give DefaultValueWorker a typed DefaultValue, and the
 * angle and distance ones turn it into text. JigPrompts keeps the jig, a drag status and a result,
 * and its convenience overloads wrap their arguments in a new options object before calling the
 * Acquire overload that takes options.
 */
using Teigha.Geometry;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace HostMgd.EditorInput
{
	/// <summary>
	/// Provides options for prompting a Jig.
	/// </summary>
    public abstract class JigPromptOptions : PromptOptions
	{
		// Fields

		private CursorType m_cursorType;
        private UserInputControls m_userInputControls;

        // Constructors

        protected internal JigPromptOptions()
            : base(String.Empty)
        {
            // Every constructor and CommonInit apply the same defaults: a crosshair cursor and no
            // user input controls.
            m_cursorType = CursorType.Crosshair;
            m_userInputControls = HostMgd.EditorInput.UserInputControls.None;
        }

		protected internal JigPromptOptions(String message)
            : base(message)
		{
			m_cursorType = CursorType.Crosshair;
			m_userInputControls = HostMgd.EditorInput.UserInputControls.None;
		}

		protected internal JigPromptOptions(String messageAndKeywords, String globalKeywords)
            : base(messageAndKeywords, globalKeywords)
		{
			m_cursorType = CursorType.Crosshair;
			m_userInputControls = HostMgd.EditorInput.UserInputControls.None;
		}

		#region Methods

        /// <summary>
        /// Puts both settings back to their defaults, so any Cursor or UserInputControls value
        /// assigned before the call is lost.
        /// </summary>
        protected internal void CommonInit()
        {
            m_cursorType = CursorType.Crosshair;
            m_userInputControls = HostMgd.EditorInput.UserInputControls.None;
        }

        /// <summary>
        /// Modeless, Cancel and OK map straight to the matching status; for OK only the status is
        /// written and any value already in result is left as it is. None falls back to the default
        /// value, then to the default keyword, and otherwise stays None. Any other status is a
        /// keyword code or gives Other.
        /// </summary>
        protected internal void CalculateResult(HostEdJig.DragStatus status, ref PromptResult result)
        {
            switch (status)
            {
            case HostEdJig.DragStatus.Modeless:
                result.setStatus(PromptStatus.Modeless);
                break;

            case HostEdJig.DragStatus.None:
                // UseDefaultValue is checked first, so when a default value and a default keyword
                // are both set, the value wins.
                if (UseDefaultValue)
                {
                    result.setStatus(PromptStatus.OK);
                    result.setValue(DefaultValueWorker);
                }
                else if (HasDefaultKeyword)
                {
                    result.setStatus(PromptStatus.Keyword);
                    result.setStringResult(Keywords.Default);
                }
                else
                {
                    result.setStatus(PromptStatus.None);
                }

                break;

            case HostEdJig.DragStatus.Cancel:
                result.setStatus(PromptStatus.Cancel);
                break;

            case HostEdJig.DragStatus.OK:
                result.setStatus(PromptStatus.OK);
                break;

            default:
                // Positive codes are one-based keyword positions: status 3 gives index 2 and
                // returns the GlobalName of the third keyword. Zero or negative codes that are not
                // named cases give Other.
                if ((int)status > 0)
                {
                    result.setStatus(PromptStatus.Keyword);
                    int index = (int)status - 1;
                    bool valid = Keywords.Count > index;
                    // Debug.Assert runs only in debug builds; release builds pass the index
                    // straight to the Keywords indexer.
                    Debug.Assert(valid);
                    result.setStringResult(Keywords[index].GlobalName);
                }
                else
                {
                    result.setStatus(PromptStatus.Other);
                }
                break;
            }
        }

        #endregion Methods

        #region Properties

        public CursorType Cursor
        {
            get
            {
                return m_cursorType;
            }
            set
            {
                m_cursorType = value;
            }
        }

        public UserInputControls UserInputControls
        {
            get
            {
                return m_userInputControls;
            }
            set
            {
                m_userInputControls = value;
            }
        }

        #endregion Properties
    }

	/// <summary>
	/// Provides options that take relations to graphical entities.
	/// Used to prompt angle, distance and point.
	/// </summary>
    public abstract class JigPromptGeometryOptions : JigPromptOptions
	{
		// Fields

		private Point3d m_basePoint;
		private bool m_UseBasePoint;

		/// <summary>
		/// Chains to the parameterless base constructor, which uses an empty message and the
		/// default cursor and controls.
		/// </summary>
		protected internal JigPromptGeometryOptions() { }

		protected internal JigPromptGeometryOptions(String message) : base(message) { }

		protected internal JigPromptGeometryOptions(String messageAndKeywords, String globalKeywords) : base(messageAndKeywords, globalKeywords) { }

		// Properties

		public Point3d BasePoint
		{
			get { return m_basePoint; }
			set { m_basePoint = value; }
		}

		public bool UseBasePoint
		{
			// U1 marshals the bool as one byte whenever the accessor is called through interop.
			[return : MarshalAs(UnmanagedType.U1)]
			get { return m_UseBasePoint; }
			[param : MarshalAs(UnmanagedType.U1)]
			set { m_UseBasePoint = value; }
		}
	}

	/// <summary>
	/// Provides options for prompting an angle value within a Jig.
	/// </summary>
	/// <seealso cref="PromptAngleOptions"/>
	/// <seealso cref="Jig"/>
	public sealed class JigPromptAngleOptions : JigPromptGeometryOptions
	{
		// Constructors

        public JigPromptAngleOptions()
		{
            CommonInit();
		}

        /// <summary>
        /// Does not call CommonInit; the base constructor has already set the same defaults.
        /// </summary>
        public JigPromptAngleOptions(String message) : base(message) { }

        public JigPromptAngleOptions(String messageAndKeywords, String globalKeywords) : base(messageAndKeywords, globalKeywords) { }

		// Properties

        public double DefaultValue
		{
			// The getter unboxes DefaultValueWorker as a double, so it works only when a boxed
			// double is stored there, for example one stored by this setter.
			get { return (double)DefaultValueWorker; }
			set { DefaultValueWorker = value; }
		}

		// Methods

        internal sealed override string GetDefaultValueString()
        {
            // The stored default is formatted using the current angular unit format, and -1 is
            // passed as the last converter argument.
            double value = (double)DefaultValueWorker;

            return
                HostMgd.Runtime.Converter.AngleToString(
                    value,
                    HostMgd.Runtime.AngularUnitFormat.Current,
                    -1);
        }
	}

	/// <summary>
	/// Provides options for prompting the distance within a Jig.
	/// </summary>
	public sealed class JigPromptDistanceOptions : JigPromptGeometryOptions
	{
		// Constructors

        public JigPromptDistanceOptions()
		{
            CommonInit();
		}

        public JigPromptDistanceOptions(String message) : base(message) { }

        public JigPromptDistanceOptions(String messageAndKeywords, String globalKeywords) : base(messageAndKeywords, globalKeywords) { }

		// Methods

        internal sealed override string GetDefaultValueString()
        {
            double value = (double)DefaultValueWorker;

            // Same as the angle case, but uses DistanceToString and the current distance unit
            // format.
            return
                HostMgd.Runtime.Converter.DistanceToString(
                    value,
                    HostMgd.Runtime.DistanceUnitFormat.Current,
                    -1);
        }

		// Properties

        public double DefaultValue
		{
			get { return (double)DefaultValueWorker; }
			set { DefaultValueWorker = value; }
		}
	}

	/// <summary>
	/// Provides options for prompting the point within a Jig.
	/// </summary>
	public sealed class JigPromptPointOptions : JigPromptGeometryOptions
	{
		// Constructors

        public JigPromptPointOptions()
		{
            CommonInit();
		}

        public JigPromptPointOptions(String message) : base(message) { }

        public JigPromptPointOptions(String messageAndKeywords, String globalKeywords) : base(messageAndKeywords, globalKeywords) { }

        // Properties

        public Point3d DefaultValue
        {
            // Unboxes as Point3d, so the worker must hold a boxed Point3d.
            get { return (Point3d)DefaultValueWorker; }
            set { DefaultValueWorker = value; }
        }
	}

	/// <summary>
	///  Provides options for prompting the string within a Jig.
	/// </summary>
	public sealed class JigPromptStringOptions : JigPromptOptions
	{
        /// <summary>
        /// Needs no CommonInit call, because the parameterless base constructor already sets the
        /// defaults.
        /// </summary>
        public JigPromptStringOptions() { }

        public JigPromptStringOptions(String message) : base(message) { }

        public JigPromptStringOptions(String messageAndKeywords, String globalKeywords) : base(messageAndKeywords, globalKeywords) { }

		// Properties

		public String DefaultValue
		{
			// A reference cast: a null worker gives null, and a non-string value throws
			// InvalidCastException.
			get { return (String)DefaultValueWorker; }
			set { DefaultValueWorker = value; }
		}
	}

	/// <summary>
	/// Provides methods for all the entity specified prompting helper methods 
	/// that are used with the JigPromptXX classes.
	/// </summary>
	public sealed partial class JigPrompts
	{
		// Fields

		private Jig m_jig;
        /// <summary>
        /// Read back through the internal DragStatus and Result properties below.
        /// </summary>
        private HostEdJig.DragStatus m_dragStatus;
        private PromptResult m_result;

		// Constructors

		internal JigPrompts(Jig jig)
		{
			// The jig is passed in when the object is built and is not changed afterwards.
			m_jig = jig;
		}

        internal PromptResult Result
        {
            get
            {
                return m_result;
            }
        }

        internal HostEdJig.DragStatus DragStatus
        {
            get
            {
                return m_dragStatus;
            }
        }

		// Methods
		public PromptDoubleResult AcquireAngle(String messageAndKeywords, String globalKeywords)
        {
            // Each call builds its own options object, so settings never carry over from one
            // prompt to the next.
            return AcquireAngle(new JigPromptAngleOptions(messageAndKeywords, globalKeywords));
        }

		public PromptDoubleResult AcquireAngle(String message)
        {
            return AcquireAngle(new JigPromptAngleOptions(message));
        }

        public PromptDoubleResult AcquireAngle()
        {
            // The options get an empty message and the default cursor and controls.
            return AcquireAngle(new JigPromptAngleOptions());
        }

        public PromptDoubleResult AcquireDistance(String messageAndKeywords, String globalKeywords)
        {
            return AcquireDistance(new JigPromptDistanceOptions(messageAndKeywords, globalKeywords));
        }

        public PromptDoubleResult AcquireDistance(String message)
        {
            return AcquireDistance(new JigPromptDistanceOptions(message));
        }

        public PromptDoubleResult AcquireDistance()
        {
            return AcquireDistance(new JigPromptDistanceOptions());
        }

        public PromptPointResult AcquirePoint(String messageAndKeywords, String globalKeywords)
        {
            return AcquirePoint(new JigPromptPointOptions(messageAndKeywords, globalKeywords));
        }

        public PromptPointResult AcquirePoint(String message)
        {
            return AcquirePoint(new JigPromptPointOptions(message));
        }

        public PromptPointResult AcquirePoint()
        {
            return AcquirePoint(new JigPromptPointOptions());
        }

        /// <summary>
        /// String prompts return a plain PromptResult, while the other prompts return typed
        /// results.
        /// </summary>
        public PromptResult AcquireString(String messageAndKeywords, String globalKeywords)
        {
            return AcquireString(new JigPromptStringOptions(messageAndKeywords, globalKeywords));
        }

        public PromptResult AcquireString(String message)
        {
            return AcquireString(new JigPromptStringOptions(message));
        }

        public PromptResult AcquireString()
        {
            return AcquireString(new JigPromptStringOptions());
        }
	}
}
