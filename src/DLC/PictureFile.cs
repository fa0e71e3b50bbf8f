using System.Xml;
using System.Xml.Serialization;

namespace DLC {
	/// <summary>
	/// Picture file.
	/// </summary>
	public class PictureFile {
		/// <summary>
		/// The index in picture set.
		/// </summary>
		[XmlElement("Index")] public int IndexInPictureSet;
		
		/// <summary>
		/// The image file index.
		/// </summary>
		[XmlElement("Image")] public int ImageFileIndex;
		
		/// <summary>
		/// The alias of the picture set.
		/// </summary>
		[XmlElement("Package")] public string PictureSetAlias = string.Empty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DLC.PictureFile"/> class.
		/// </summary>
		public PictureFile() { }//ctor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DLC.PictureFile"/> class.
		/// </summary>
		/// <param name="alias">Alias.</param>
		/// <param name="index">Index.</param>
		/// <param name="image">Image.</param>
		public PictureFile(string alias, int index, int image) {
			PictureSetAlias 			= alias;
			IndexInPictureSet 	= index;
			ImageFileIndex 			= image;
		}//ctor
		
		/// <summary>
		/// Gets the filename.
		/// </summary>
		/// <value>The filename.</value>
		[XmlIgnore]
		public string Filename { get { return PictureSetAlias + "_"+(ImageFileIndex+1)+".jpg"; } }
		
		/// <summary>
		/// Gets the external cover path.
		/// </summary>
		/// <value>The external cover path.</value>
		[XmlIgnore]
		public string ExternalCoverPath {
			get {
				return FileUtils.CombinePath(Location.Server, PictureSetAlias, "Covers", Filename);
			}//get
		}//ExternalCoverPath
		
		/// <summary>
		/// Gets the cover path.
		/// </summary>
		/// <value>The cover path.</value>
		[XmlIgnore]
		public string CoverPath {
			get {
				return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, "Covers", Filename);
			}//get
			
		}//CoverPath
		
		/// <summary>
		/// Gets the sprite path.
		/// </summary>
		/// <value>The sprite path.</value>
		[XmlIgnore]
		public string SpritePath {
			get {
				return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, Filename);
			}//get
			
		}//SpritePath
		
		[XmlIgnore]
		public string TexturePath {
			get {
				return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, Filename);
			}//get
			
		}//TexturePath
	}//PictureFile
}//ns
