using System;
using System.Xml;
using System.Xml.Serialization;

namespace DLC {
	/// <summary>
	/// Date frame.
	/// </summary>
	public class DateFrame {
		/// <summary>
		/// The start date.
		/// </summary>
		[XmlIgnore]
		public DateTime StartDate = DateTime.MinValue;
		/// <summary>
		/// The end date.
		/// </summary>
		[XmlIgnore]
		public DateTime EndDate = DateTime.MaxValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="DLC.DateFrame"/> class.
		/// </summary>
		public DateFrame() { 	StartDateString 	= string.Empty; 	EndDateString 	= string.Empty;
		StartDate = DateTime.MinValue; EndDate = DateTime.MaxValue;
		}//dp

		/// <summary>
		/// Initializes a new instance of the <see cref="DLC.DateFrame"/> class.
		/// </summary>
		/// <param name="start">Start.</param>
		/// <param name="end">End.</param>
		public DateFrame(DateTime start, DateTime end) { StartDate = start; EndDate = end; }//ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="DLC.DateFrame"/> class.
		/// </summary>
		/// <param name="node">Node.</param>
		/// Loads from a JSON object
		public DateFrame(SimpleJSON.JSONNode node) { 	StartDateString = node["start_date"]; 	EndDateString = node["end_date"]; }//ctor

		/// <summary>
		/// Gets the expired.
		/// </summary>
		/// <value>The expired.</value>
		public static DateFrame Expired { get { return new DateFrame(DateTime.Now.AddYears(-1), DateTime.Now.AddYears(-1)); } }

		/// <summary>
		/// Gets a value indicating whether this instance is active.
		/// </summary>
		/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		public bool IsActive {
			get {
				DateTime current = DateHelper.GetCurrentDateAsDateTime();

				return DateTime.Compare(current, StartDate) >= 0 && DateTime.Compare(current, EndDate) <= 0;
			}//get
		}//IsActive

		/// <summary>
		/// Gets or sets the start date string.
		/// </summary>
		/// <value>The start date string.</value>
		[XmlElement("StartDateString")]
		public string StartDateString {
			get {
				if (StartDate.Equals(DateTime.MinValue)) return string.Empty;
				return StartDate.ToString(DateHelper.format);
			}//get
			
			set {
				if (!string.IsNullOrEmpty(value))
					StartDate = DateHelper.ParseStringToDate(value);
			}//set
		}//StartDateString
		
		/// <summary>
		/// Gets or sets the end date string.
		/// </summary>
		/// <value>The end date string.</value>
		[XmlElement("EndDateString")]
		public string EndDateString {
			get {
				if (EndDate.Equals(DateTime.MaxValue)) return string.Empty;
				return EndDate.ToString(DateHelper.format);
			}//get
			
			set {
				if (!string.IsNullOrEmpty(value))
					EndDate = DateHelper.ParseStringToDate(value);
			}//set
		}//EndDateString
		
		
		
		
		/// <summary>
		/// Update the specified dateFrame.
		/// </summary>
		/// <param name="dateFrame">Date frame.</param>
		public void Update(DateFrame dateFrame) {
			StartDate 	= dateFrame.StartDate;
			EndDate 		= dateFrame.EndDate;
		}//Update
	}//DateFrame
}//ns
