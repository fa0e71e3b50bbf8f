/*
 * Loading-screen tip. It shows a random tip in Russian when the current language is "ru" and in
 * English otherwise, then removes itself either when LocalTextureLoader reports loaded or after 10
 * seconds, whichever comes first.
 */
using UnityEngine;
using SmartLocalization;
using PuzzleGame.Game;
using PuzzleGame.Game.UI;

public class Loader : MonoBehaviour
{
    public UILabel msgLable;
    public bool isDestroying;

    /// <summary>
    /// Each row is one tip: column 0 is English, column 1 is Russian.
    /// </summary>
    private readonly string[,] _msg = new string[,]	{
        {
            "Click on \"Backgrounds\" in the sidebar in order to choose a background!",
            "Нажмите на \"Фоны\" на боковой панели, чтобы выбрать подходящий фон!"
        },{
            "\"Help\" button in the sidebar is going to help you to see the whole image and assemble the puzzle much faster!",
            "\"Подсказка\" на боковой панели поможет увидеть картинку и собрать пазл быстрее!"
        },{
            "If you want to restart the puzzle, click on \"Restart\" button in the sidebar",
            "Если хотите начать собирать пазл заново, нажмите на \"Заново\" на боковой панели"
        },{
            "In order to remove the pieces from the board, just pull them back",
            "Чтобы убрать детали пазла с игрового поля, просто перетяните их обратно"
        },{
            "In \"Settings\" you can turn on/off the background music",
            "В настройках вы можете включить или выключить фоновую музыку"
        },{
            "Go to \"Settings\" in order to turn on/ off the sound",
            "Зайдите в \"Настройки\", чтобы включить или выключить звук"
        },{
            "You can spend coins for assembled puzzles in a Puzzle Shop",
            "Монеты, которые вы получили за собранные пазлы, можете потратить в лавке пазлов"
        },{
            "Range pieces in order to distinguish side pieces from central ones",
            "Упорядочивайте детали пазла, чтобы отличить крайние от центральных"
        }
    };

    void Start()
    {


        // Length counts every cell (8 rows × 2 = 16), so halving gives 8, and Range picks a row
        // from 0 to 7.
        int randomIndex = Random.Range(0, _msg.Length / 2);

        LanguageManager.Instance.ChangeLanguage(NGUIUIManager.CurrentLanguage);
        msgLable.text = NGUIUIManager.CurrentLanguage == "ru" ? _msg[randomIndex, 1] : _msg[randomIndex, 0];

        // Invoked by name, so renaming Destroyer silently stops the timeout.
        Invoke("Destroyer", 10.0f);
    }

    void Destroyer()
    {
        // Setting isDestroying keeps Update from calling Destroy a second time before the object is gone.
        isDestroying = true;
        Destroy(gameObject);
    }

    void Update ()
    {
        if (LocalTextureLoader.isLoaded && !isDestroying)
        {
            isDestroying = true;
            Destroy(gameObject);
        }
    }

} // Loader
