using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One note of a song, read from a line of its file: type|lane|first-hand notes|their
/// delay|second-hand entries, with spaces between the items of a list.
/// </summary>
public class Note {

	public string cod_id;
	public int way;
	public List<string> listNotesFirstHand = new List<string>();
	public float time_delay_for_firsthand_notes;
	public List<SecondNote> listSecondNotes = new List<SecondNote>();

	public Note(string _line){
		string[] fields = _line.Trim().Split('|');
		cod_id = fields[0];
		way = int.Parse(fields[1]);
		listNotesFirstHand.AddRange(fields[2].Split(' '));
		time_delay_for_firsthand_notes = float.Parse(fields[3], CultureInfo.InvariantCulture);
		foreach (string entry in fields[4].Split(' ')) {
			SecondNote second = new SecondNote();
			second.note = entry;
			listSecondNotes.Add(second);
		}
	}
}

/// <summary>
/// A second-hand entry of a note: sounded on the tap (the first) or at a hold point.
/// </summary>
public class SecondNote {

	public string note;
}
