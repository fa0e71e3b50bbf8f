/*
 * Serializes a whole puzzle session to XML: package, picture name, difficulty, seed, flags, time
 * played and one PuzzlePieceState per piece. After loading, AddPiece binds each live piece to its
 * saved entry and restores it; Update refreshes every entry from its piece before Save writes the
 * file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("PuzzleState")]
[XmlInclude(typeof(PuzzlePieceState))]
public class PuzzleState
{
    /// <summary>
    /// Not serialized, since only public members go to XML.
    /// </summary>
    protected Puzzle               _puzzle;

    [XmlAttribute("package")]
    public string                  packageName;

    [XmlAttribute("puzzle")]      
    public string                  name;

    [XmlAttribute("difficulty")]
    public int                     mode;

    [XmlAttribute("seed")]
    public int                     seed;

    [XmlAttribute("completed")]
    public bool                    completed;

    [XmlAttribute("rotation")]
    public bool                    rotation;

    [XmlAttribute("filter")]
    public bool                    filterEnabled;

    [XmlAttribute("spentInGameTime")]
    public int                     spentInGameTime;

    [XmlElement("hint")]
    public bool                    hintVisible;

    [XmlArray("Pieces")]
    [XmlArrayItem("Piece")]
    public PuzzlePieceState[]      pieces = new PuzzlePieceState[0];

    public PuzzleState()
    {
    }

    /// <summary>
    /// A new id extends the array by exactly one slot, so ids must arrive in order with id equal to
    /// the current length; with 3 entries, id 3 makes a 4-entry array. An id already present reuses
    /// the loaded entry and restores the piece from it.
    /// </summary>
    public void AddPiece(int id, PuzzlePiece piece)
    {
        if (id >= pieces.Length)
        {
            var _pieces = new PuzzlePieceState[pieces.Length + 1];
            for (var i = 0; i < pieces.Length; i++)
            {
                _pieces[i] = pieces[i]; 
            }

            pieces = _pieces;
            pieces[id] = new PuzzlePieceState(piece);
        }
        else
        {
            pieces[id].AttachPiece(piece);
            pieces[id].Restore();
        }
    }

    public void Update()
    {
        foreach (var piece in pieces)
        {
            piece.Update();
        }
    }

    public void Clean()
    {
    }

    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(PuzzleState));
        // FileMode.Create replaces any existing file at the path.
        var stream = new FileStream(path, FileMode.Create);
        serializer.Serialize(stream, this);
        stream.Close();
    }

    public static PuzzleState Load(string path)
    {
        PuzzleState state;

        // A missing file yields a default state with the current rotation setting and timer value,
        // written out at once so the file exists afterwards.
        if (File.Exists(path))
        {
            var serializer = new XmlSerializer(typeof(PuzzleState));
            var stream = new FileStream(path, FileMode.Open);
            try { state = serializer.Deserialize(stream) as PuzzleState; }
            finally { stream.Close(); }
        }
        else
        {
            state = new PuzzleState();
            state.rotation = GameState.GetRotation();
            state.spentInGameTime = PuzzleGame.Game.Timer.GameTimer.currentTime;
            state.Save(path);
        }

        return state;
    }

	public static PuzzleState LoadFromText(string text)
	{
		var serializer = new XmlSerializer(typeof(PuzzleState));
		return serializer.Deserialize(new StringReader(text)) as PuzzleState;
	}

    public void ResetSeed()
    {
        // A nonzero seed is kept; zero is replaced with a random integer.
        this.seed = this.seed == 0 ? Mathf.CeilToInt(UnityEngine.Random.Range(int.MinValue, int.MaxValue)) : this.seed;
    }
}
