/*
 * Base for menu screens. A vertical axis value moves a selection index over MenuItems, and a
 * highlight image is placed on the chosen item. Subclasses supply input reading and actions
 * through the virtual NavigateInMenu, MenuAction and MenuItemHorizontalSelection, which are empty
 * here. RefreshLocalization applies the language code saved in PlayerPrefs through
 * SmartLocalization.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public GameObject[] MenuItems;
    public Image MenuItemSelectObject;

    protected int CurrentMenuItemSelectionIndex;//включая доп меню
    protected int CurrentMenuActionIndex;
    protected Color SelectColor, NonSelectColor;



    protected AudioSource audioSource;

    public AudioClip MenuStandartChooseSound;
    public AudioClip MenuClickPlaySound;
    protected bool MenuInAction;

    protected float MenuItemScaleInValue, MenuItemScaleOutValue;

    protected bool CanChoose = true;
    protected bool CanHorizontalChoose = true;

    /// <summary>
    /// An axis value must go beyond this magnitude in either direction to move the selection, so
    /// small stick drift is ignored.
    /// </summary>
    protected float DeadZone = 0.7f;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected virtual void NavigateInMenu()
    {

        
    }

    public virtual void MenuAction()
    {

    }
    //вертикальные события - устанавливает с какого до какого меню каждый игрок
    protected virtual void MenuItemNextSelection(float MoveDirection)
    {
        // CanChoose closes after one step, so a held axis moves one item per press rather than one
        // per call, and only a value of exactly 0 reopens it. Example with three items at index 2:
        // a value of 0.9 makes the index 3, past the last item, so it wraps to 0.
        if (MoveDirection > DeadZone && CanChoose)
        {
            CanChoose = false;

            CurrentMenuItemSelectionIndex += 1;
            if (CurrentMenuItemSelectionIndex > MenuItems.Length - 1)
            {
                CurrentMenuItemSelectionIndex = 0;
            }
        }
        else
            if (MoveDirection < -DeadZone && CanChoose)
        {
            CanChoose = false;
            CurrentMenuItemSelectionIndex -= 1;
            if (CurrentMenuItemSelectionIndex < 0)
            {
                CurrentMenuItemSelectionIndex = MenuItems.Length - 1;
            }
        }
        // The highlight is moved on every call, even when the index did not change.
        MenuItemSelectObject.rectTransform.position = new Vector3(MenuItems[CurrentMenuItemSelectionIndex].transform.position.x,
            MenuItems[CurrentMenuItemSelectionIndex].transform.position.y,
            MenuItems[CurrentMenuItemSelectionIndex].transform.position.z);
        if (MoveDirection == 0)
        {
            CanChoose = true;
        }
    }

    //горизонтальные события - устанавливает сторону игрока
    protected virtual void MenuItemHorizontalSelection(float MoveDirection)
    {
    }

    public void UpdateLocalizedTextes()
    {        
    }

    public virtual void RefreshLocalization()
    {
        // Falls back to "en" when no language code has been stored.
        string currentLanguageKey =  PlayerPrefs.GetString(Globals.CURRENT_LANGUAGE_CODE, "en");
        SmartLocalization.SmartCultureInfo newCultureInfo = SmartLocalization.LanguageManager.Instance.GetCultureInfo(currentLanguageKey);
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(newCultureInfo.languageCode);
    }
}
