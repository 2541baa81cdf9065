/*
 * Draws one level's card on the level select screen with immediate-mode GUI and detects taps on
 * it. OnGUI is meant to run for every GUI event. It places the card in a column chosen by index
 * and tracks mouse down and up to set Clicked for a single event. On repaint it draws the poster
 * and a text box. The box content depends on whether GameState reports the level's part as earned,
 * the level as open, or the level as locked.
 */
using UnityEngine;

public class LevelSelectButton {
	public int index;
	
	float downTime;
	Sprite poster;
	Sprite icon;
	
	public string part;
	public string description;
	public int cogCount;
	
	public bool down;
	
	public LevelSelectButton(Sprite poster, Sprite icon, string part, string description, int cogCount) {
		this.poster = poster;
		
		this.part = part;
		this.description = description;
		this.icon = icon;
		
		this.cogCount = cogCount;
		
		clicked = false;
	}
	
	bool clicked;
	
	public float Width {
		get { return 400; }
	}
	
	public float Margin {
		get { return 125; }
	}

	public bool Clicked {
		get { return clicked; }
	}
	
	public void OnGUI() {	
		Rect r = new Rect(20, 0, 384 + 140, 750);
		// Overdraw  each side by 20
		
		float drawX = (index % 3) * (Width + Margin);
		
		GUI.BeginGroup(new Rect(drawX-20, 0, 564, 750 + 200));
		
		// The poster is drawn at twice its sprite size, centred in the 564-wide group with its
		// bottom at y 550.
		Rect posterPosition = new Rect((564 - poster.textureRect.width * 2)/2,
			550 - poster.textureRect.height * 2, poster.textureRect.width * 2, poster.textureRect.height * 2);

		Rect boxPosition = GUIMetrics.IsHandheld ? new Rect(42, 500, 480, 360) : new Rect(62, 500, 400, 250);
		
		// Clicked holds only for the event that produced it, because every call resets it first.
		clicked = false;
		
		switch(Event.current.type) {
		case EventType.MouseDown:
			if (r.Contains(Event.current.mousePosition)) {
				down = true;
				downTime = Time.time;
			} else {
				down = false;
			}
			break;
		case EventType.MouseUp:
			if (down) {
				// A click needs a press and a release both inside r, less than 0.3 seconds apart.
				if (r.Contains(Event.current.mousePosition) && Time.time - downTime < 0.3f) {
					clicked = true;	
				}
			}
			down = false;
			break;
		case EventType.Repaint:
			// Dim if it's locked
			if (!GameState.instance.LevelIsOpen(index)) {
				GUI.color = new Color(0.5f, 0.5f, 0.5f);
			}
			
			GUIMetrics.DrawSprite(posterPosition, poster);

			if (GameState.instance.Parts[index]) {
				GUI.Label(boxPosition, "REPLAY LEVEL\nTO EARN:", GUI.skin.GetStyle("LevelSelectTextBox"));
				GUI.Label(boxPosition, part, GUI.skin.GetStyle("LevelSelectTextBoxTitle"));
				
				GUI.Label(new Rect(boxPosition.x + 10, boxPosition.height + boxPosition.y - 100, boxPosition.width - 20, 89),
				          cogCount + " COGS",
				          GUI.skin.GetStyle("LevelSelectCogBackground"));
						  
				GUIMetrics.DrawSprite(new Rect(boxPosition.width + boxPosition.x - 130, 439, 170, 170), icon);
			} else if (GameState.instance.LevelIsOpen(index)) {
				// Level is open, show opened story board.
				GUI.Label(boxPosition, description, GUI.skin.GetStyle("LevelSelectTextBox"));
				GUI.Label(boxPosition, part, GUI.skin.GetStyle("LevelSelectTextBoxTitle"));
				
				GUI.Box(new Rect(boxPosition.width + boxPosition.x - 130, 516, 157, 96), string.Empty, GUI.skin.GetStyle("LevelSelectOpenSign"));
			} else {
				GUI.Label(boxPosition, description, GUI.skin.GetStyle("LevelSelectTextBox"));
				GUI.Label(boxPosition, part, GUI.skin.GetStyle("LevelSelectTextBoxTitle"));
				
				GUI.Box(new Rect(boxPosition.width + boxPosition.x - 100, 476, 119, 137), string.Empty, GUI.skin.GetStyle("LevelSelectLocked"));
			}
			
			GUI.color = new Color(1,1,1,1);
			break;
		}
		
		GUI.EndGroup();
	}
}
