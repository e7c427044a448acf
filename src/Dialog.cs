/*
 * Loads three dialog tables from the XML/Dialog resource and then steps through one dialog at a
 * time using static cursor state. LoadData must run before anything else: it fills the opening
 * text grid from the first dialog element and the opening and closing boss event lines from the
 * second and third. Start selects a dialog type and event and resets the line cursor, ProceedLine
 * advances it, and GetText, GetCharId and IsComplete read that same cursor, so only one dialog can
 * be active at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

public class Dialog {
	public enum CharId {
		Gunner,
		Sniper,
		Rocketeer,
		Miniboss,
		Squad1,
		Squad2
	};
	public enum Type {
		Opening,
		OpeningBoss,
		ClosingBoss
	};
	/// <summary>
	/// Immutable pair of a spoken string and the character who speaks it, exposed through read-only
	/// properties.
	/// </summary>
	public struct Line
	{
		private string _text;
		public string text {
			get {
				return _text;
			}
		}
		private Dialog.CharId _charId;
		public Dialog.CharId charId {
			get {
				return _charId;
			}
		}
		public Line(string text, Dialog.CharId charId) {
			this._text = text;
			this._charId = charId;
		}
	};
	
	/// <summary>
	/// Indexed as [row][variant]; the opening dialog uses the row index as the speaker's CharId.
	/// </summary>
	private static string[][] openingText;
	private static Line[][] openingBossLines;
	private static Line[][] closingBossLines;

	/// <summary>
	/// Cursor shared by every static accessor; it is set by Start and moved only by ProceedLine.
	/// </summary>
	private static Type type;
	private static int lineIndex;
	private static int eventIndex;

	public static void LoadData() {
		TextAsset text = (TextAsset)Resources.Load ("XML/Dialog");
		XDocument document = XDocument.Parse (text.text);

		IEnumerable<XElement> dialogElements = document.Root.Elements ("dialog");
		// Dialog elements are matched by position, so their order in the XML decides which table
		// each one fills.
		XElement element = dialogElements.ElementAt (0);
		IEnumerable<XElement> charElements = element.Elements ("char");
		openingText = new string[charElements.Count ()][];
		for (int charIndex = 0; charIndex < charElements.Count (); charIndex++) {
			IEnumerable<XElement> textElements = charElements.ElementAt (charIndex).Elements ("text");
			openingText [charIndex] = new string[textElements.Count ()];
			for (int textIndex = 0; textIndex < textElements.Count (); textIndex++) {
				openingText [charIndex] [textIndex] = textElements.ElementAt (textIndex).Value.Trim ();
			}
		}

		element = dialogElements.ElementAt (1);
		IEnumerable<XElement> eventElements = element.Elements ("event");
		openingBossLines = new Line[eventElements.Count()][];
		for (int eventIndex = 0; eventIndex < eventElements.Count (); eventIndex++) {
			IEnumerable<XElement> lineElements = eventElements.ElementAt (eventIndex).Elements ("text");
			openingBossLines [eventIndex] = new Line[lineElements.Count ()];
			for (int textIndex = 0; textIndex < lineElements.Count (); textIndex++) {
				openingBossLines [eventIndex] [textIndex] = new Line (
					lineElements.ElementAt (textIndex).Value.Trim (),
					(CharId) int.Parse (lineElements.ElementAt (textIndex).Attribute ("id").Value)
				);
			}
		}
		
		element = dialogElements.ElementAt (2);
		eventElements = element.Elements ("event");
		closingBossLines = new Line[eventElements.Count()][];
		for (int eventIndex = 0; eventIndex < eventElements.Count (); eventIndex++) {
			IEnumerable<XElement> lineElements = eventElements.ElementAt (eventIndex).Elements ("text");
			closingBossLines [eventIndex] = new Line[lineElements.Count ()];
			for (int textIndex = 0; textIndex < lineElements.Count (); textIndex++) {
				closingBossLines [eventIndex] [textIndex] = new Line (
					lineElements.ElementAt (textIndex).Value.Trim (),
					(CharId) int.Parse (lineElements.ElementAt (textIndex).Attribute ("id").Value)
					);
			}
		}
	}
	/// <summary>
	/// For the Opening type, scene is stored but GetText and GetCharId do not read it.
	/// </summary>
	public static void Start(Type dialogType, int scene = 0) {
		type = dialogType;
		lineIndex = 0;
		eventIndex = scene;
	}
	public static void ProceedLine() {
		lineIndex++;
	}
	public static string GetText() {
		if (type == Type.Opening) {
			// The first opening line is chosen by the 1-based selected stage, so stage 3 reads
			// openingText[0][2].
			if(lineIndex == 0) {
				return openingText[lineIndex][Stage.GetSelectedStage() - 1];
			}
			return openingText[lineIndex][Random.GetInteger(0, openingText[lineIndex].Length - 1)];
		}else if (type == Type.OpeningBoss) {
			return openingBossLines [eventIndex] [lineIndex].text;
		}
		return closingBossLines [eventIndex] [lineIndex].text;
	}
	public static CharId GetCharId() {
		if (type == Type.Opening) {
			return (CharId)lineIndex;
		}else if (type == Type.OpeningBoss) {
			return openingBossLines [eventIndex] [lineIndex].charId;
		}
		return closingBossLines [eventIndex] [lineIndex].charId;
	}
	public static bool IsComplete() {
		if (type == Type.Opening) {
			// The opening always ends after three lines, whatever the size of openingText.
			return lineIndex >= 3;
		}else if (type == Type.OpeningBoss) {
			// Boss dialogs are complete once the cursor passes the last line of the current event.
			return lineIndex >= openingBossLines [eventIndex].Length;
		}
		return lineIndex >= closingBossLines [eventIndex].Length;
	}
	public static Type GetDialogType() {
		return type;
	}
	public static int GetEventIndex() {
		return eventIndex;
	}
}
