/*
 * Holds one puzzle picture's catalogue data and the player's progress on it, marked up for XML
 * serialization. Status, piece rotation and best time each live in a dictionary keyed by an int
 * game mode. Their getters return a default for any mode that has no entry. Free access and
 * image-of-the-day visibility are worked out from date frames each time they are read. The owning
 * picture set is looked up through Content by alias on every read rather than stored.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace DLC
{
    /// <summary>
    /// Picture — пазл
    /// </summary>
    public class Picture : PictureFile
    {
        public SerializableDictionary <int, PictureStatusState> Status;
        public SerializableDictionary <int, bool> PieceRotation;
        public SerializableDictionary <int, int> BestTime;

        public string Description = string.Empty;
        public DateFrame DateFrame = new DateFrame();
        public DateFrame VisibilityDateFrame = new DateFrame();
        /// <summary>
        /// Starts out expired, so a picture is free by date only after a real free frame is
        /// assigned.
        /// </summary>
        public DateFrame FreeDateFrame = DateFrame.Expired;

        /// <summary>
        /// Written as the XML attribute free; when set, IsFree is true regardless of any dates.
        /// </summary>
        [XmlAttribute ("free")]public bool IsStrictlyFree;

        /// <summary>
        /// Parameterless for the XML serializer. It creates Status, so a picture whose XML holds
        /// none reads as UNDEFINED; the other two stay null until they are filled from XML or
        /// created by GetRotationState or GetBestTime.
        /// </summary>
        public Picture()
        {
            Status = new SerializableDictionary <int, PictureStatusState>();
        }

        public Picture(string alias, int index)
        {
            PictureSetAlias = alias;
            IndexInPictureSet = index;
            // The image file defaults to the picture's index in its set; the three-argument
            // constructor overrides it.
            ImageFileIndex = index;

            Status = new SerializableDictionary <int, PictureStatusState>();
            PieceRotation = new SerializableDictionary <int, bool>();
            BestTime = new SerializableDictionary <int, int>();
        }

        public Picture(string alias, int index, int image) : this (alias, index)
        {
            ImageFileIndex = image;
        }

        [XmlIgnore]
        public bool IsFree
        {
            get { return IsStrictlyFree || FreeDateFrame.IsActive; }
        }

        [XmlIgnore]
        public PictureSet PictureSet
        {
            get { return Content.GetPictureSet (PictureSetAlias); }
        }

        [XmlIgnore]
        public bool IsActiveTodayForImageOFTheDay
        {
            get
            {
                if( !string.IsNullOrEmpty (VisibilityDateFrame.StartDateString))
                {
                    System.DateTime curData = DateHelper.GetCurrentDateAsDateTime ();
                    // DateTime.Compare returns 0 only for equal values, so any difference in time
                    // of day between the two makes this false.
                    return System.DateTime.Compare (curData, VisibilityDateFrame.StartDate) == 0;
                }
                else
                    return false;
            }
        }

        public PictureStatusState GetStatus(int mode)
		{
            // A mode with no entry reads as UNDEFINED.
            return Status.ContainsKey(mode) ? Status[mode] : PictureStatusState.UNDEFINED;
		}

        public void SetStatus(int mode, PictureStatusState status)
        {
            Status[mode] = status;
        }

        public bool GetRotationState(int mode)
        {
            if( null == PieceRotation)
                PieceRotation = new SerializableDictionary <int, bool>();
            return PieceRotation.ContainsKey(mode) ? PieceRotation[mode] : false;
        }

        public void SetRotationState(int mode, bool isEnabled)
        {           
            PieceRotation[mode] = isEnabled;
        }

        public int GetBestTime(int mode)
        {
            if( null == BestTime )
                BestTime = new SerializableDictionary <int, int>();
            // A mode with no entry reads as 0.
            return BestTime.ContainsKey(mode) ? BestTime[mode] : 0;
        }

        public void SetBestTime(int mode, int bestTime)
        {
            // Overwrites the stored time without comparing it to the new one.
            BestTime[mode] = bestTime;
        }

        public override string ToString()
        {
            return CoverPath;
        }
    }
}
