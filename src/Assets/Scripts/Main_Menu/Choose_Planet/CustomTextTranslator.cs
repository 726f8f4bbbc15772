using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

//Shows in the Text of its object the localized value of a key; of several translators on one object the enabled one shows
public class CustomTextTranslator : MonoBehaviour {

	public string LicalizedValueKey;

	private Text text;

	void Awake(){
		text = GetComponent<Text>();
	}

	//Every frame, so that a new key or a language change shows at once
	void Update(){
		text.text = LanguageManager.Instance.GetTextValue(LicalizedValueKey);
	}
}
