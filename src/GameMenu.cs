/*
 * Drives a yes/no confirmation dialog. Start finds the child buttons, title text and panel by
 * GameObject name, fills in the strings and hooks up the click handlers. A click hides the dialog
 * through showMenu and then runs the matching callback stored by setCallBacks. While the dialog is
 * visible, Update puts the EventSystem selection on the No button whenever nothing is selected, so
 * keyboard or gamepad input has a target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameMenu : MonoBehaviour
{
	Button YesButton;
	Text yesButtonText;

	Button NoButton;
	Text noButtonText;

	Image mainPanel;
	Text titleText;

	public string Question = "Are you sure?";
	public string YesString= "Yes";
	public string NoString = "No";
	public delegate void yesCallBack();
	public delegate void noCallBack();
	yesCallBack yesCB;
	noCallBack noCB;
	bool m_isVisibile = true;

	// Use this for initialization
	void Start () 
	{
		Button[] buttons = GetComponentsInChildren<Button>();
		Text[] texts = GetComponentsInChildren<Text>();
		Image[] images = GetComponentsInChildren<Image>();

		// When several children share a name, the last one found wins. If a name is missing, the
		// field stays null and the lines after the loops throw.
		foreach(Button but in buttons)
		{
			if(but.transform.name == "YesButton")
			{
				YesButton = but;
			}
			else if(but.transform.name == "NoButton")
			{
				NoButton = but;
			}
		}

		foreach(Text text in texts)
		{
			if(text.transform.name == "TitleText")
			{
				titleText = text;
			}
		}

		foreach(Image img in images)
		{
			if(img.transform.name == "MainPanel")
			{
				mainPanel = img;
			}
		}

		yesButtonText = YesButton.GetComponentInChildren<Text>();
		noButtonText	= NoButton.GetComponentInChildren<Text>();
		yesButtonText.text = YesString;
		noButtonText.text = NoString;
		titleText.text = Question;


		YesButton.onClick.AddListener(yesClicked);
		NoButton.onClick.AddListener(noClicked); 
	}

	public void setQuestion(string text)
	{
		Question = text;
		// Before Start has found the title, Start shows Question.
		if(titleText != null)
		{
			titleText.text = Question;
		}
	}

	public void setReferenceResolution(Vector2 resolution)
	{
		CanvasScaler scale = GetComponent<CanvasScaler>();
		scale.referenceResolution = resolution;
	}

	void yesClicked()
	{
		// Hiding comes before the callback, so a callback that calls showMenu(true) leaves the
		// dialog shown.
		showMenu(false);

		if(yesCB != null)
		{
			yesCB();
		}
	}

	void noClicked()
	{
		showMenu(false);

		if(noCB != null)
		{
			noCB();
		}
	}

	/// <summary>
	/// Hides without deactivating anything: it disables the panel image, makes both buttons
	/// non-interactable and blanks the labels. Showing refills the labels from the public strings.
	/// Start must have run first.
	/// </summary>
	public void showMenu(bool isVisible)
	{
		m_isVisibile = isVisible;

		//show and hide the panel
		if(!isVisible)
		{
			mainPanel.enabled = false;

			YesButton.interactable = false;
			yesButtonText.text = string.Empty;

			NoButton.interactable = false;
			noButtonText.text = string.Empty; 

			titleText.text = string.Empty;
		}
		else
		{
			mainPanel.enabled = true;

			YesButton.interactable = true;
			yesButtonText.text = YesString;

			NoButton.interactable = true;
			noButtonText.text = NoString; 

			titleText.text = Question;
		}

	}

	public void setCallBacks(yesCallBack ysCB, noCallBack nCB)
	{
		yesCB = ysCB;
		noCB = nCB;
	}

	public bool isVisible()
	{
		return m_isVisibile;
	}

	void Update () 
	{
		if(m_isVisibile && EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(NoButton.gameObject);
		}
	}
}
