/*
 * Builds a line of text out of sprite prefabs. In Start, each character becomes an instantiated
 * child glyph, placed left to right with per-character spacing, and the object can then be shifted
 * so the text centres on where it was placed. convertCharacterIntoSprite picks the prefab and sets
 * two spacing fields that Start reads right after each call, so for every character the two must
 * run in that order. Characters with no prefab leave a fixed gap instead of a sprite. The created
 * renderers are kept in a list that the optional fade coroutine and enableSprites work on, and
 * OnDrawGizmos previews the rough extent in the editor.
 */
using UnityEngine;
using System.Collections;

public class ConvertTextToSprite : MonoBehaviour {
		
	/**
	 * Convert a string of text into a bunch of sprites all evenly spaced
	 */
	public string text = "test";
	/// <summary>
	/// Advance added for each character that has no prefab, such as a space; no sprite is made for
	/// it.
	/// </summary>
	public float spaceDistance = 0.4f;
	/// <summary>
	/// Extra gap added after every glyph's width, on top of any per-character spacing.
	/// </summary>
	public float spacingBetweenLetters=0;
	/// <summary>
	/// When true, Start moves the object left by half the laid-out length, so the text straddles
	/// its placed position.
	/// </summary>
	public bool centerText = true;

	/** Pre-fab holders for the characters to convert into */
	public GameObject[] numbers;
	/// <summary>
	/// Uppercase glyph prefabs in alphabetical order: 'A' uses index 0 and 'Z' index 25, so 26
	/// entries are read. Digits work the same way, with '0' to '9' at indices 0 to 9.
	/// </summary>
	public GameObject[] letters;
	/// <summary>
	/// Lowercase glyph prefabs, 'a' at index 0 through 'z' at index 25.
	/// </summary>
	public GameObject[] lettersL;
	/// <summary>
	/// Each punctuation prefab serves exactly one character in convertCharacterIntoSprite.
	/// </summary>
	public GameObject Exclamation;
	public GameObject Period;
	public GameObject Colon;
	public GameObject Comma;
	public GameObject QuestionMark;
	public GameObject Dash;
	public GameObject Plus;

	/// <summary>
	/// When true, Start fades every glyph's alpha toward zero; fadeAwaySpeed scales the step taken
	/// each frame.
	/// </summary>
	public bool fadeAway= false;
	public float fadeAwaySpeed = 0.5f;
	
	/// <summary>
	/// Renderers of the glyphs actually created, in text order; characters that map to nothing are
	/// not in it.
	/// </summary>
	private ArrayList arrayOfSpriteRenderers;

	/// <summary>
	/// Per-character spacing written by convertCharacterIntoSprite and read by Start for the same
	/// character. The negative value pulls the glyph left before it is placed, and the positive one
	/// widens the gap after it.
	/// </summary>
	private float positiveSpaceAfterText = 0.0f;
	private float negativeSpaceBeforeText = 0.0f;
	/// <summary>
	/// Running offset left after the last character, trailing gaps and spaces included;
	/// setMiddleXPosition shifts by half of it.
	/// </summary>
	private float lengthTotal = 0.0f;
	/// <summary>
	/// Last state set by enableSprites. It starts true, so enableSprites(true) does nothing until a
	/// false call has been made.
	/// </summary>
	private bool spritesEnabled=true;

	/// <summary>
	/// Places glyphs using a running x offset. Example with spacingBetweenLetters 0: for "Ai" with
	/// 'A' 0.5 wide and 'i' 0.2 wide, 'A' sits at 0 and moves the offset to 0.5. Then 'i' pulls it
	/// back 0.1 to 0.4, sits there, and adds 0.2 plus its 0.1 after-space, leaving lengthTotal at
	/// 0.7.
	/// </summary>
	protected virtual void Start () {
		
		SpriteRenderer spriteRenderer;
		float xPositionStart = 0.0f;

		arrayOfSpriteRenderers = new ArrayList ();
		
		//convert each letter into a sprites pre-defined above
		for (int i = 0; i < text.Length; i++) {

			//convert the character into a sprite and add it to the array
			spriteRenderer = convertCharacterIntoSprite(text[i]);
			// Unmapped characters, space included, create nothing and only advance the offset by
			// spaceDistance.
			if(spriteRenderer == null){
			 	xPositionStart+=spaceDistance;
				continue;
			}
			arrayOfSpriteRenderers.Add (spriteRenderer);

			//add in length
			xPositionStart-=negativeSpaceBeforeText;


			//set the postition of the sprites
			spriteRenderer.transform.localPosition += new Vector3(xPositionStart, 0.0f);
			// Advances by the sprite's real width from its bounds, plus the general gap and this
			// character's after-space.
			xPositionStart += spriteRenderer.sprite.bounds.size.x + spacingBetweenLetters  + positiveSpaceAfterText;
		}

		// Trailing spaces and the last glyph's gaps count toward the length, so they change how
		// far centring moves the text.
		lengthTotal = xPositionStart;

		if (centerText) {
			setMiddleXPosition();
		}

		if (fadeAway && arrayOfSpriteRenderers.Count > 0) {
			// Fading begins as soon as the letters exist; with none there is nothing to fade.
			StartCoroutine (LerpSpritesFade (0.0f, fadeAwaySpeed));
		}
	}
	
	public void setMiddleXPosition(){
		// Moves back by half the length: a length of 5 moves it 2.5 units left. Each call shifts
		// again, and only x changes.
		float xSetBackDueToLength = lengthTotal / 2f;
		transform.position = new Vector3 (transform.position.x - xSetBackDueToLength, transform.position.y, transform.position.z); 
	}

	/// <summary>
	/// Fades all glyphs together toward targetValue. Each frame the alpha moves a fixed fraction of
	/// the remaining distance, so the change slows as it nears the target. It only counts downward:
	/// the loop runs while alpha stays above targetValue + 0.01.
	/// </summary>
	private IEnumerator LerpSpritesFade(float targetValue, float lerpSpeed)
	{
		// Only the first glyph's alpha is read each frame; every glyph is then set to the same
		// value, so it stands for all of them.
		SpriteRenderer sRenderer = ((SpriteRenderer)arrayOfSpriteRenderers [0]);
		
		Color startClr = sRenderer.color;
		
		float currentAlpha = startClr.a;
		float elapsedTime = 0.0f;
		
		// Example: with alpha 1, lerpSpeed 0.5 and a 0.02 s frame, the step fraction is 0.01, so
		// alpha becomes 0.99. The loop ends once alpha is no more than 0.01 above the target.
		while (currentAlpha > targetValue + 0.01f)
		{
			//lerp the color alpha channel
			currentAlpha = sRenderer.color.a;
			currentAlpha = Mathf.Lerp(currentAlpha, targetValue, Time.deltaTime * lerpSpeed);

			//set the color on all the letters...
			for (int i = 0; i < arrayOfSpriteRenderers.Count; i++) {
				sRenderer = ((SpriteRenderer)arrayOfSpriteRenderers [i]);
				// The whole colour is replaced, so any tint on the glyphs becomes white and only
				// the alpha is kept.
				sRenderer.color = new Color(1.0f,1.0f,1.0f, currentAlpha);
			}
			
			elapsedTime += Time.deltaTime;
			
			// Waits until the end of each frame, giving one fade step per rendered frame.
			yield return new WaitForEndOfFrame();
		}

		//set the color on all the letters because we could have easily terminated on 0.01f
		for (int i = 0; i < arrayOfSpriteRenderers.Count; i++) {
			sRenderer = ((SpriteRenderer)arrayOfSpriteRenderers [i]);
			sRenderer.color = new Color(1.0f,1.0f,1.0f, targetValue);
		}

	}

	/**
	 * Turn off or on all the sprite renders
	 * */
	public void enableSprites(bool enable){

		if (spritesEnabled == enable) {
			return;
		}
		spritesEnabled = enable;

		// Only the glyph renderers are switched; their GameObjects stay active, and the fade
		// coroutine keeps running on this component.
		for (int i = 0; i < arrayOfSpriteRenderers.Count; i++) {
			SpriteRenderer spriteRenderer = (SpriteRenderer)arrayOfSpriteRenderers [i];
			spriteRenderer.enabled = enable;

		}
	}

	/// <summary>
	/// Instantiates the prefab for one character at this object's position and rotation, makes it a
	/// child, and returns its SpriteRenderer. For any character without a case, space included, it
	/// creates nothing and returns null.
	/// </summary>
	private SpriteRenderer convertCharacterIntoSprite(char charToConvert){
		
		SpriteRenderer spriteRenderer = null;
		GameObject textObject = null;

		//reset positions
		positiveSpaceAfterText = 0.0f;
		// Both spacing values are cleared first, so a character without its own adjustment does
		// not inherit the previous character's.
		negativeSpaceBeforeText = 0.0f;
		
		switch (charToConvert) {
		// Digits map directly to numbers[0] through numbers[9].
		case '0': 
			textObject = Instantiate(numbers[0],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '1': 
			textObject = Instantiate(numbers[1],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '2': 
			textObject = Instantiate(numbers[2],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '3': 
			textObject = Instantiate(numbers[3],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '4': 
			textObject = Instantiate(numbers[4],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '5': 
			textObject = Instantiate(numbers[5],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '6': 
			textObject = Instantiate(numbers[6],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '7': 
			textObject = Instantiate(numbers[7],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '8': 
			textObject = Instantiate(numbers[8],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '9': 
			textObject = Instantiate(numbers[9],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '!': 
			textObject = Instantiate(Exclamation,transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '?': 
			textObject = Instantiate(QuestionMark,transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		// Narrow punctuation is pulled 0.1 toward the previous glyph and given extra room after
		// it.
		case ':': 
			textObject = Instantiate(Colon,transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			positiveSpaceAfterText = 0.2f;
			negativeSpaceBeforeText = 0.1f;
			break;
		case '.': 
			textObject = Instantiate(Period,transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			positiveSpaceAfterText = 0.25f;
			negativeSpaceBeforeText = 0.1f;
			break;
		case ',': 
			textObject = Instantiate(Comma,transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '-': 
			positiveSpaceAfterText = 0.05f;
			negativeSpaceBeforeText = 0.05f;
			textObject = Instantiate(Dash,transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case '+': 
			positiveSpaceAfterText = 0.05f;
			negativeSpaceBeforeText = 0.05f;
			textObject = Instantiate(Plus,transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		// Uppercase letters index letters in alphabetical order.
		case 'A': 
			textObject = Instantiate(letters[0],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'B': 
			textObject = Instantiate(letters[1],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'C': 
			textObject = Instantiate(letters[2],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'D': 
			textObject = Instantiate(letters[3],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'E': 
			textObject = Instantiate(letters[4],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			positiveSpaceAfterText = 0.1f;
			break;
		case 'F': 
			textObject = Instantiate(letters[5],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'G': 
			textObject = Instantiate(letters[6],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'H': 
			textObject = Instantiate(letters[7],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'I': 
			textObject = Instantiate(letters[8],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'J': 
			textObject = Instantiate(letters[9],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'K': 
			textObject = Instantiate(letters[10],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'L': 
			textObject = Instantiate(letters[11],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'M': 
			textObject = Instantiate(letters[12],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'N': 
			textObject = Instantiate(letters[13],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'O': 
			textObject = Instantiate(letters[14],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'P': 
			textObject = Instantiate(letters[15],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'Q': 
			textObject = Instantiate(letters[16],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'R': 
			textObject = Instantiate(letters[17],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'S': 
			textObject = Instantiate(letters[18],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'T': 
			textObject = Instantiate(letters[19],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'U': 
			textObject = Instantiate(letters[20],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'V': 
			textObject = Instantiate(letters[21],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			negativeSpaceBeforeText = 0.1f;
			break;
		case 'W': 
			textObject = Instantiate(letters[22],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'X': 
			textObject = Instantiate(letters[23],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'Y': 
			textObject = Instantiate(letters[24],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'Z': 
			textObject = Instantiate(letters[25],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		// Lowercase letters index lettersL in alphabetical order; some are pulled left to close
		// the gap before them.
		case 'a': 
			negativeSpaceBeforeText = 0.1f;
			textObject = Instantiate(lettersL[0],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'b': 
			textObject = Instantiate(lettersL[1],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'c': 
			textObject = Instantiate(lettersL[2],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'd': 
			textObject = Instantiate(lettersL[3],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'e': 
			textObject = Instantiate(lettersL[4],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			positiveSpaceAfterText = 0.05f;
			break;
		case 'f': 
			negativeSpaceBeforeText = 0.05f;
			textObject = Instantiate(lettersL[5],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'g': 
			textObject = Instantiate(lettersL[6],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'h': 
			textObject = Instantiate(lettersL[7],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		// With 0.1 taken before and 0.1 added after, the next glyph starts where it would with no
		// adjustment; only this glyph shifts 0.1 left.
		case 'i': 
			negativeSpaceBeforeText = 0.1f;
			textObject = Instantiate(lettersL[8],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			positiveSpaceAfterText = 0.1f;
			break;
		case 'j': 
			negativeSpaceBeforeText = 0.1f;
			textObject = Instantiate(lettersL[9],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'k': 
			textObject = Instantiate(lettersL[10],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'l': 
			negativeSpaceBeforeText = 0.1f;
			textObject = Instantiate(lettersL[11],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			positiveSpaceAfterText = 0.1f;
			break;
		case 'm': 
			textObject = Instantiate(lettersL[12],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'n': 
			textObject = Instantiate(lettersL[13],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'o': 
			textObject = Instantiate(lettersL[14],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			positiveSpaceAfterText = 0.05f;
			break;
		case 'p': 
			textObject = Instantiate(lettersL[15],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'q': 
			textObject = Instantiate(lettersL[16],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'r': 
			textObject = Instantiate(lettersL[17],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 's': 
			textObject = Instantiate(lettersL[18],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 't': 
			textObject = Instantiate(lettersL[19],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'u': 
			textObject = Instantiate(lettersL[20],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'v': 
			textObject = Instantiate(lettersL[21],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'w': 
			textObject = Instantiate(lettersL[22],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'x': 
			textObject = Instantiate(lettersL[23],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'y': 
			textObject = Instantiate(lettersL[24],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		case 'z': 
			textObject = Instantiate(lettersL[25],transform.position, transform.rotation) as GameObject;
			spriteRenderer = textObject.GetComponent<SpriteRenderer>();
			break;
		// Any other character falls through with no object, and Start turns it into a gap of
		// spaceDistance.
		default:
			break;
		}		

		//set textobject as parent on the spriterenderer
		if (spriteRenderer != null) {
			spriteRenderer.transform.parent = transform;
		}

		return spriteRenderer;
	}
	
	/// <summary>
	/// Editor preview of the text's rough extent, assuming 0.5 units per character rather than real
	/// sprite widths. Example: "test" gives a length of 2, drawn as two magenta rays of 1 on either
	/// side when centred, or as one ray of 2 to the right otherwise.
	/// </summary>
	void OnDrawGizmos(){
		float length = 0.5f;
		if (text.Length > 0 && centerText) {
			Gizmos.color = Color.magenta;
			length = text.Length * length;
			Gizmos.DrawRay (transform.position, transform.right * length/2.0f);
			Gizmos.DrawRay (transform.position, transform.right * -length/2.0f);
		}

		
		if (text.Length > 0 && !centerText) {
			Gizmos.color = Color.magenta;
			length = text.Length * length;
			Gizmos.DrawRay (transform.position, transform.right * length);
		}

	}
}
