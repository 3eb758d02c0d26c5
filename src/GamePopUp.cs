/*
 * Runs a one-button notice. Start finds the OK button, title text and panel among its children by
 * name, sets their strings and hooks up the click. Clicking hides the popup and then calls the
 * callback given to setCallback. While the popup is visible, Update selects the OK button whenever
 * the EventSystem has no selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GamePopUp : MonoBehaviour
{
	Button OkButton;
	Text okButtonText;
	
	Image mainPanel;
	Text titleText;
	
	public string TitleText = "You do not have enough collectable points.";
	public string OKString= "OK";
	public delegate void okCallback();

	okCallback okCB;

	bool m_isVisibile = true;
	
	void Start () 
	{
		Button[] buttons = GetComponentsInChildren<Button>();
		Text[] texts = GetComponentsInChildren<Text>();
		Image[] images = GetComponentsInChildren<Image>();
		
		foreach(Button but in buttons)
		{
			if(but.transform.name == "OkButton")
			{
				OkButton = but;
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
		
		okButtonText = OkButton.GetComponentInChildren<Text>();
		okButtonText.text = OKString;
		titleText.text = TitleText;
		
		
		OkButton.onClick.AddListener(okClicked);
	}
	
	public void setTitleString(string text)
	{
		TitleText = text;
		// Before Start has found the title, Start shows TitleText.
		if(titleText != null)
		{
			titleText.text = TitleText;
		}
	}
	
	public void setReferenceResolution(Vector2 resolution)
	{
		CanvasScaler scale = GetComponent<CanvasScaler>();
		scale.referenceResolution = resolution;
	}
	
	void okClicked()
	{
		// Hiding comes before the callback, so the callback may show the popup again.
		showMenu(false);
		
		if(okCB != null)
		{
			okCB();
		}
	}
	
	
	/// <summary>
	/// Unlike the yes/no dialog, this toggles the panel's GameObject active state, so the panel's
	/// children hide with it and no label text is changed.
	/// </summary>
	public void showMenu(bool isVisible)
	{
		m_isVisibile = isVisible;
		
		//show and hide the panel
		mainPanel.gameObject.SetActive(isVisible);
	}

	public void setCallback(okCallback okCB)
	{
		this.okCB = okCB;
	}
	
	public bool isVisible()
	{
		return m_isVisibile;
	}
	
	void Update () 
	{
		if(m_isVisibile && EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(OkButton.gameObject);
		}
	}
}
