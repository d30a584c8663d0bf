/*
 * Runs the main menu and its colour and stickman shops, keeping every choice in PlayerPrefs and
 * showing it in the UI. Awake sets defaults and the language, and Start loads the saved colour,
 * stickman, crystal balance and toggles into the preview. Scrolling only moves a local preview
 * index. Buying spends crystals and stores 1 under "Color_i" or "Stickman_i", and choosing saves
 * the index as the selection. When crystals are short, a rewarded-video offer appears if an ad is
 * ready and the static tapAds cooldown is 0; a finished video adds 20 crystals and sets the
 * cooldown to 3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Menu_UI : MonoBehaviour {
    // Ads
    private static int tapAds = 0;
    // Colors
    public Image[] backGroundTestColors;
    public Animator windowsAnim;
    public Image colorIcone;
    /// <summary>
    /// Array positions are the indices used in the "Color_" + index ownership keys and in the saved
    /// "Color" value.
    /// </summary>
    public Color[] colors;
    private const int colorPrice = 25;
    /// <summary>
    /// Previewed colour index, which can differ from the saved "Color" until the player chooses or
    /// buys. ScrollColors keeps it between 0 and colors.Length - 1.
    /// </summary>
    private int currentIndex;
    // StickMan
    public Sprite[] stickmans;
    public Image stickman;
    private const int stickmanPrice = 100;
    /// <summary>
    /// Previewed stickman index, which can differ from the saved "Stickman" until it is chosen or
    /// bought.
    /// </summary>
    private int currentStickman ;

    public GameObject colorsBuyWin;
    public GameObject colorChoiceButton;
    public GameObject stickmansBuyWin;
    public GameObject stickmanChoiceButton;
    public GameObject dontHaveCrystalColors;
    public GameObject dontHaveCrystalStickmans;
    public GameObject settingsWin;
    public GameObject welcomeWin;
    public Text crystalCountColors;
    public Text crystalCountStickman;
    public Toggle useRandomColorToggle;
    public Toggle soundToggle;
    public Text useRandom;
    public Text buyStickman;
    public Text buyColor;
    public Text dontHaveCryStickman;
    public Text dontHaveCryColors;
    public Text get20CryStickman;
    public Text get20CryColor;
    public Text yesStickman;
    public Text noStickman;
    public Text yesColors;
    public Text noColors;
    public Text selectColor;
    public Text selectStickman;
    public Text language;
    public Text back;
    public Text sounds;
    public Text settings;
    public Text enRus;
    public Text enRus2;
    public Text welcome;
    public Text skip;
    public AudioSource fastSounds;
    public AudioClip buttonSound;
    public AudioClip buySound;
    public AudioClip adsSound;

    /// <summary>
    /// Colour 0 and stickman 0 start owned and selected, so the shops always have a valid saved
    /// index. A missing "Score" key marks the first launch.
    /// </summary>
    private void Awake() {
        if (!PlayerPrefs.HasKey("Color")) {
            SetPlayerPrefsForColor(0);
        }
        if (!PlayerPrefs.HasKey("Stickman")) {
            SetPlayerPrefsForStickman(0);
        }
        // first Join
        if (!PlayerPrefs.HasKey("Score")) {
            // Writing Score here means the welcome window opens only on the first launch.
            PlayerPrefs.SetInt("Score", 0);
            welcomeWin.SetActive(true);
        }
        CheckLanguages();
    }
    // Use this for initialization
    void Start () {
        // reclame
        if (tapAds > 0) tapAds--;

        // Shows the saved colour rather than the last previewed one, which also sets currentIndex.
        SwitchBackGroundColorAndCheckColor(PlayerPrefs.GetInt("Color"));
        CheckStickman(currentStickman);
        // Sets currentStickman from the saved choice, shows its sprite and updates the buy and
        // select buttons.
        LoadStickman(PlayerPrefs.GetInt("Stickman"));
        ShowNowCrystalCount();
        CheckRandomColorToggle();
        CheckSound();
	}
    /// <summary>
    /// With no stored language, EN is written first. Only "EN" and "RUS" have texts; any other
    /// stored value leaves the labels as they are.
    /// </summary>
    private void CheckLanguages() {
        if (!PlayerPrefs.HasKey("Language")) {
            PlayerPrefs.SetString("Language","EN");
        }
        if (PlayerPrefs.GetString("Language") == "EN") {
            useRandom.text = "Use Random";
            buyStickman.text = "BUY";
            buyColor.text = "BUY";
            dontHaveCryStickman.text = "Don't have enough crystals";
            dontHaveCryColors.text = "Don't have enough crystals";
            get20CryStickman.text = "Want to see an interesting video and get 20 crystals?";
            get20CryColor.text = "Want to see an interesting video and get 20 crystals?";
            yesStickman.text = "Yes";
            noStickman.text = "No"; 
            yesColors.text = "Yes";
            noColors.text = "No";
            selectColor.text = "SELECT";
            selectStickman.text = "SELECT";
            language.text = "Language";
            back.text = "BACK";
            sounds.text = "Sounds";
            settings.text = "Settings";
            enRus.text = "EN";
            enRus2.text = "EN";
            welcome.text = "Welcome to Stickman Jumper. In this game you will control a stickman. To control with just one finger. Tap the screen and keep your finger to the desired angle and power jump. Good luck.";
            skip.text = "Skip";
        }
        else if (PlayerPrefs.GetString("Language") == "RUS") {
            useRandom.text = "Случайно";
            buyStickman.text = "Купить";
            buyColor.text = "Купить";
            dontHaveCryStickman.text = "Не хватает кристаллов";
            dontHaveCryColors.text = "Не хватает кристаллов";
            get20CryStickman.text = "Хотите посмотреть интересное видео и получить 20 кристаллов?";
            get20CryColor.text = "Хотите посмотреть интересное видео и получить 20 кристаллов?";
            yesStickman.text = "Да";
            noStickman.text = "Нет";
            yesColors.text = "Да";
            noColors.text = "Нет";
            selectColor.text = "ВЫБРАТЬ";
            selectStickman.text = "ВЫБРАТЬ";
            language.text = "Язык";
            back.text = "НАЗАД";
            sounds.text = "Звуки";
            settings.text = "Настройки";
            enRus.text = "Рус";
            enRus2.text = "Рус";
            welcome.text = "Добро пожаловать в игру Stickman Jumper. В этой игре вы будете управлять стикменом. Для управления достаточно одного пальца. Нажимайте на экран и ведите палец под нужным углом и силой прыжка. Удачи.";
            skip.text = "Пропустить";
        }
    }
    /// <summary>
    /// Swaps between EN and RUS, then reapplies every label at once.
    /// </summary>
    public void SwitchLanguage() {
        if (PlayerPrefs.GetString("Language") == "EN") {
            PlayerPrefs.SetString("Language", "RUS");
        } else if (PlayerPrefs.GetString("Language") == "RUS") {
            PlayerPrefs.SetString("Language", "EN");
        }

        SoundClick(buttonSound);
        CheckLanguages();
    }
    public void SkipWelcome() {
        welcomeWin.SetActive(false);
    }
    /// <summary>
    /// Sound is on by default. Turning it off disables both the click AudioSource and the
    /// AudioSource on the object named "BackGroundMusic", which is found by name on each call.
    /// </summary>
    private void CheckSound() {
        if (!PlayerPrefs.HasKey("Sound")) {
            PlayerPrefs.SetInt("Sound", 1);
        }
        if (PlayerPrefs.GetInt("Sound") == 0) {
            soundToggle.isOn = false;
            soundToggle.Rebuild(CanvasUpdate.LatePreRender);
            fastSounds.enabled = false;
            GameObject.Find("BackGroundMusic").GetComponent<AudioSource>().enabled = false;
        } else {
            soundToggle.isOn = true;
            soundToggle.Rebuild(CanvasUpdate.LatePreRender);
            fastSounds.enabled = true;
            GameObject.Find("BackGroundMusic").GetComponent<AudioSource>().enabled = true;
        }
    }
    /// <summary>
    /// Copies the toggle state into the "Sound" pref, then applies it through CheckSound.
    /// </summary>
    public void SwitchSoundSettings() {
        if (soundToggle.isOn) {
            PlayerPrefs.SetInt("Sound",1);
        } else {
            PlayerPrefs.SetInt("Sound", 0);
        }
        CheckSound();
        // After CheckSound, so the click source is already enabled when sound is turned on.
        SoundClick(buttonSound);
    }
    public void OpenSettingsWin(bool isOpen) {

        if (isOpen) {
            settingsWin.SetActive(true);
        } else { settingsWin.SetActive(false); }
        SoundClick(buttonSound);
    }
    /// <summary>
    /// A missing key counts as off, the same as a stored 0.
    /// </summary>
    private void CheckRandomColorToggle() {
        if (PlayerPrefs.GetInt("RandomColor") == 0 || !PlayerPrefs.HasKey("RandomColor")) {
            useRandomColorToggle.isOn = false;
            useRandomColorToggle.Rebuild(CanvasUpdate.LatePreRender);
        } else if(PlayerPrefs.GetInt("RandomColor") == 1) {
            useRandomColorToggle.isOn = true;
            useRandomColorToggle.Rebuild(CanvasUpdate.LatePreRender);
        }
    }
    /// <summary>
    /// Старт игры
    /// </summary>
    public void StartGame() {
        // The "Level_0" key decides the route: if it is present the level list opens, otherwise
        // Level_0 loads directly after the background music object is destroyed.
        if (PlayerPrefs.HasKey("Level_0")) {
            SceneManager.LoadScene("Levels");
        } else {
            Destroy(GameObject.Find("BackGroundMusic"));
            SceneManager.LoadScene("Level_0");
        }
    }
    /// <summary>
    /// управление показом окна с цветами/возвратом в меню
    /// </summary>
    /// <param name="forward"></param>
    public void MenuToColors(bool forward) {
        if (forward) {
            windowsAnim.Play("MenuToColors");
        } else {
            // Going back restores the saved colour, so a previewed colour that was not bought or
            // chosen does not stay in the menu.
            ResetColors();
            windowsAnim.Play("ColorsToMenu");
        }
        SoundClick(buttonSound);
    }
    /// <summary>
    /// управление показом окна с стикменами/возвратом в меню
    /// </summary>
    /// <param name="forward"></param>
    public void MenuToStickMan(bool forward) {
        if (forward) {
            windowsAnim.Play("MenuToStickMan");
        } else {
            windowsAnim.Play("StickManToMenu");
        }
        SoundClick(buttonSound);
    }
    /// <summary>
    /// крутим цвета и проверяем соответствует ли цвету цвет
    /// </summary>
    /// <param name="right"></param>
    public void ScrollColors(bool right) {
        if (right) {
            if (currentIndex < colors.Length - 1) {
                colorIcone.color = colors[currentIndex + 1];
                currentIndex++;
            }
        } else {
            if (currentIndex > 0) {
                colorIcone.color = colors[currentIndex - 1];
                currentIndex--;
            }
        }
        SwitchBackGroundColorAndCheckColor(currentIndex);
    }
    /// <summary>
    /// возвращаемся к цвету, если не был выбран
    /// </summary>
    public void ResetColors() {
        SwitchBackGroundColorAndCheckColor(PlayerPrefs.GetInt("Color"));
    }
    /// <summary>
    /// устанавливаем цвет
    /// </summary>
    /// <param name="index"></param>
    private void SetPlayerPrefsForColor(int index) {
        PlayerPrefs.SetInt("Color", index);
        PlayerPrefs.SetInt("Color_" + index, 1);
        SwitchBackGroundColorAndCheckColor(index);
    }
    /// <summary>
    /// меняем цвет фонов в меню и проверяем куплен ли цвет
    /// </summary>
    /// <param name="index"></param>
    private void SwitchBackGroundColorAndCheckColor(int index) {
        currentIndex = index;
        colorIcone.color = colors[index];
        foreach (Image background in backGroundTestColors) {
            background.color = colors[index];
        }
        if ( (PlayerPrefs.GetInt("Color_" + index) == 0) || (!PlayerPrefs.HasKey("Color_" + index)) )  {
            colorsBuyWin.SetActive(true);
            colorChoiceButton.SetActive(false);
        } else if (PlayerPrefs.GetInt("Color_" + index) != 0) {
            colorsBuyWin.SetActive(false);
            if (currentIndex != PlayerPrefs.GetInt("Color")) colorChoiceButton.SetActive(true);
            else colorChoiceButton.SetActive(false);
        }
    }
    /// <summary>
    /// текущие крисаллы
    /// </summary>
    private void ShowNowCrystalCount() {
        // Both shop windows show the same balance; a missing "Crystal" key reads as 0.
        crystalCountColors.text = PlayerPrefs.GetInt("Crystal").ToString();
        crystalCountStickman.text = PlayerPrefs.GetInt("Crystal").ToString();
    }
    /// <summary>
    /// покупка выбранного цвета
    /// </summary>
    public void BuyNewColor() {
        // Buying also selects the colour. For example, a balance of 30 becomes 5 after paying 25.
        // When the balance is short and no ad is offered, nothing visible happens.
        if (PlayerPrefs.GetInt("Crystal") >= colorPrice) {
            SetPlayerPrefsForColor(currentIndex);
            PlayerPrefs.SetInt("Crystal", PlayerPrefs.GetInt("Crystal") - colorPrice);
            SwitchBackGroundColorAndCheckColor(currentIndex);
            ShowNowCrystalCount();
            SoundClick(buySound);
        } else {
            // if ads
            if (Advertisement.IsReady() && tapAds == 0) {
                // Plays on fastSounds directly instead of through SoundClick, so it does not check
                // the "Sound" pref itself.
                fastSounds.PlayOneShot(adsSound);
                dontHaveCrystalColors.SetActive(true);
            }
        }
    }
    /// <summary>
    /// выбор цвета
    /// </summary>
    public void ChoiceColor() {
        // Ownership is not checked here; the select button appears only for owned colours.
        SetPlayerPrefsForColor(currentIndex);
        fastSounds.PlayOneShot(buttonSound);
    }

    /// <summary>
    /// Скроллим Стикменов
    /// </summary>
    /// <param name="right"></param>
    public void ScrollStickmans(bool right) {
        // Same clamped stepping as ScrollColors, but it changes the preview sprite instead of
        // colours.
        if (right) {
            if (currentStickman < stickmans.Length - 1) {         
                stickman.sprite = stickmans[currentStickman + 1];
                currentStickman++;
            } 
        } else {
            if (currentStickman > 0) {             
                stickman.sprite = stickmans[currentStickman - 1];
                currentStickman--;
            }    
        }
        CheckStickman(currentStickman);
    }
    /// <summary>
    /// проверка стикмена
    /// </summary>
    /// <param name="index"></param>
    private void CheckStickman(int index) {
        // Ownership comes from the index argument, but the "already selected" test compares the
        // currentStickman field with the saved "Stickman".
        if ((PlayerPrefs.GetInt("Stickman_" + index) == 0) || (!PlayerPrefs.HasKey("Stickman_" + index))) {
            stickmansBuyWin.SetActive(true);                
            stickmanChoiceButton.SetActive(false);
        } else if (PlayerPrefs.GetInt("Stickman_" + index) != 0) {
            stickmansBuyWin.SetActive(false);
            if (currentStickman != PlayerPrefs.GetInt("Stickman")) stickmanChoiceButton.SetActive(true);
            else stickmanChoiceButton.SetActive(false);
        }
    }
    /// <summary>
    /// загружаем стикмен
    /// </summary>
    /// <param name="index"></param>
    private void SetPlayerPrefsForStickman(int index) {
        // Unlike the colour version, this does not refresh the UI, so callers follow it with
        // CheckStickman.
        PlayerPrefs.SetInt("Stickman", index);
        PlayerPrefs.SetInt("Stickman_" + index, 1);
    }
    /// <summary>
    /// загружаем стикмен выбор
    /// </summary>
    /// <param name="index"></param>
    private void LoadStickman(int index) {
        // Index must be within stickmans, or the sprite lookup throws.
        currentStickman = index;
        stickman.sprite = stickmans[currentStickman];
        CheckStickman(currentStickman);
    }
    /// <summary>
    /// выбор стикмена
    /// </summary>
    public void ChoiceStickman() {
        // The refresh hides the select button, because the preview now matches the saved choice.
        SetPlayerPrefsForStickman(currentStickman);
        CheckStickman(currentStickman);
    }
    /// <summary>
    /// покупка стикмена
    /// </summary>
    public void BuyNewStickman() {

        // Buying also selects the stickman. For example, a balance of 120 becomes 20 after paying
        // 100.
        if (PlayerPrefs.GetInt("Crystal") >= stickmanPrice) {
            SetPlayerPrefsForStickman(currentStickman);
            PlayerPrefs.SetInt("Crystal", PlayerPrefs.GetInt("Crystal") - stickmanPrice);
            CheckStickman(currentStickman);
            ShowNowCrystalCount();
            SoundClick(buySound);
        } else {
            // if ads
            if (Advertisement.IsReady() && tapAds == 0) {
                fastSounds.PlayOneShot(adsSound);            
                dontHaveCrystalStickmans.SetActive(true);
            }
        }
    }
    /// <summary>
    /// просмотр рекламы
    /// </summary>
    /// <param name="button"></param>
    public void ShowVideo(GameObject button) {
        // The popup passed in is hidden whether or not the video starts; crystals come only
        // through HandleShowResult.
        if (Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        button.SetActive(false);
    }
    /// <summary>
    /// обработка просмотра видео
    /// </summary>
    /// <param name="result"></param>
    private void HandleShowResult(ShowResult result) {
        // Only Finished grants the 20 crystals and starts the 3-load cooldown; Skipped and Failed
        // are only logged.
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                PlayerPrefs.SetInt("Crystal", PlayerPrefs.GetInt("Crystal") + 20);
                ShowNowCrystalCount();
                tapAds = 3;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    /// <summary>
    /// включение выключение случайного цвета
    /// </summary>
    public void UseRandomColor() {
        // Stores 1 or 0 to match the toggle, which is what CheckRandomColorToggle reads back.
        if (useRandomColorToggle.isOn) {
            PlayerPrefs.SetInt("RandomColor", 1);
        } else {
            PlayerPrefs.SetInt("RandomColor", 0);
        }
    }
    /// <summary>
    /// закрыть поп-ап
    /// </summary>
    /// <param name="button"></param>
    public void CloseAdsButton(GameObject button) {
        button.SetActive(false);
    }
    /// <summary>
    /// проверка вклбючен ли звук
    /// </summary>
    /// <param name="clip"></param>
    private void SoundClick(AudioClip clip) {
        // Plays only when "Sound" is exactly 1.
        if (PlayerPrefs.GetInt("Sound") == 1) {
            fastSounds.PlayOneShot(clip);
        }
    }
}
