/*
 * Debug panel tied to stored progress. Start zeroes LastSubmittedSet and loads the level field and
 * difficulty slider from PlayerPrefs, and the setters write edits back. SetSlider stores nothing
 * until Activate runs one second after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Debugger : MonoBehaviour {


	public InputField levelInputField;
	public Slider hardnessSlider;

	public bool isActive;
	// Use this for initialization
	void Start ()
	{
		isActive = false;
		PlayerPrefs.SetInt("LastSubmittedSet" , 0);
		levelInputField.text = PlayerPrefs.GetInt("LastSubmittedLevel").ToString();
		// The stored score of 0–100 maps onto the slider's 0–1, so 45 becomes 0.45.
		hardnessSlider.value = PlayerPrefs.GetInt("PlayerLevelScore") / 100f;

		Invoke("Activate", 1);
	}
	
	void Activate()
    {
		isActive = true;
	}

	public void SetSlider()
	{
		if(isActive)
		{
			// The reverse mapping truncates: a slider value of 0.456 stores 45.
			PlayerPrefs.SetInt("PlayerLevelScore", (int)(hardnessSlider.value * 100.0f ) );
		}
	}

	public void SetLastSubmitted()
	{
		// Text that is not a number sets nothing.
		int level;
		if (int.TryParse(levelInputField.text, out level))
		{
			PlayerPrefs.SetInt("LastSubmittedLevel" , level);
		}
	}
	// Update is called once per frame
	void Update ()
	{
		hardnessSlider.transform.Find("Hardness").GetComponent<Text>().text = "Zorluk : " + (int)(hardnessSlider.value * 100.0f );
	}
}
