/*
 * Holds one soundtrack's metadata, read from a JSON node's filename, track_id, url_location and
 * filelength keys or left empty by the parameterless constructor; Update overwrites it from
 * another track.
 */
using UnityEngine;
using SimpleJSON;

namespace DLC {
	public class Soundtrack {
		
		public string TrackId = string.Empty;
		public string TrackUrl = string.Empty;
		public string FileName = string.Empty;
		public int TrackLength;
		
		public Soundtrack (JSONNode node) {
			this.FileName = node ["filename"];
			this.TrackId = node ["track_id"];
			this.TrackUrl = node ["url_location"];
			this.TrackLength = node ["filelength"].AsInt;
		}
		
		/// <summary>
		/// Constructors. Serialization purpose
		/// </summary>
		public Soundtrack() {
			
		}
		
		/// <summary>
		/// Copies every field with no version check, so the argument's values always win.
		/// </summary>
		public void Update (Soundtrack Track) {
			
			this.FileName	= Track.FileName;
			this.TrackId	= Track.TrackId;
			this.TrackLength	= Track.TrackLength;
			this.TrackUrl	= Track.TrackUrl;
			
		}
		
	}
}
