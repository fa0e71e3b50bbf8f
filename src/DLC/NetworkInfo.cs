using System.Xml.Serialization;

namespace DLC {
	/// <summary>
	/// Network info.
	/// </summary>
	public class NetworkInfo {
		/// <summary>
		/// The version.
		/// </summary>
		public int Version;
		/// <summary>
		/// The network name.
		/// </summary>
		public string NetworkName = string.Empty;
		public bool needDisplay;
		public int weight = 100;
		public string PlacementId = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="DLC.NetworkInfo"/> class.
		/// </summary>
		public NetworkInfo() {
			
		}//dp
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DLC.NetworkInfo"/> class.
		/// </summary>
		/// <param name="node">Node.</param>
		/// Loads from a JSON object
		public NetworkInfo(SimpleJSON.JSONNode node) {
			NetworkName = node["network_name"];
			Version 	= node["version"].AsInt;
			weight 		= node["weight"].AsInt;
			PlacementId = node["placement_id"];
			needDisplay = node["display"].AsBool;
		}//ctor
		
		/// <summary>
		/// Update the specified networkInfo.
		/// </summary>
		/// <param name="networkInfo">Network info.</param>
		public void Update(NetworkInfo networkInfo) {
			if (Version<networkInfo.Version) {
				NetworkName = networkInfo.NetworkName;
				Version = networkInfo.Version;
				weight = networkInfo.weight;
				PlacementId = networkInfo.PlacementId;
				needDisplay = networkInfo.needDisplay;
			}//if
		}//Update
	}//NetworkInfo
}//ns
