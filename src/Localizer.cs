/*
 * Supplies interface text in English, Japanese, Korean, Traditional Chinese or Russian. A single
 * lazily created instance reads the device's system language once into four flags. Each text
 * method checks those flags in a fixed order, returns the first matching translation and otherwise
 * falls back to English. Many methods lack some languages, and those players get the English text.
 * The task texts read live level and wave state from other classes, so that state must be set
 * before they are called.
 */
using UnityEngine;

public sealed class Localizer : ScriptableObject
{
    /// <summary>
    /// Shared object, built on first access to Instance and cleared in OnDestroy; it is not loaded
    /// from an asset.
    /// </summary>
    private static Localizer instance;
    /// <summary>
    /// Instance sets these from one system language value, so at most one is true after creation,
    /// and all false means English.
    /// </summary>
    public bool isjp;
    public bool isko;
    public bool istw;
    public bool isrus;


    public static Localizer Instance {

        get {

            // The object is created in code, so no serialized settings apply. The language is read
            // only here, so a later change is not seen until the instance is destroyed and
            // rebuilt.
            if (instance == null) {
                instance = ScriptableObject.CreateInstance<Localizer>();
                instance.isjp = Application.systemLanguage == SystemLanguage.Japanese;
                instance.isko = Application.systemLanguage == SystemLanguage.Korean;
                instance.istw = Application.systemLanguage == SystemLanguage.ChineseTraditional;
                instance.isrus = Application.systemLanguage == SystemLanguage.Russian;

            }


            return instance;
        }
    }

    public string RemoveADText()
    {
        // Only Russian has a translation here, so Japanese, Korean and Chinese players get the
        // English text.
        if (isrus) return "Реклама будет отключена\nпосле любой покупки.";
        return "Ads will be removed with\nany purchase you make.";
    }

    public string YES()
    {
        if (isrus) return "ДА";
        return "YES";
    }

    public string NO()
    {
        if (isrus) return "НЕТ";
        return "NO";
    }

    public string ImTired()
    {
        if (isrus) return "У меня нет сил";
        return "I've lost my lives";
    }

    public string BuyOrWait()
    {
        if (isrus) return "отдохни\n\nили\nоплати лечение";
        return "wait\n\nfor next live\nor buy life pack";
    }


    /// <summary>
    /// The quit and restart confirmations are translated only into Russian, and both warn that a
    /// life is lost.
    /// </summary>
    public string OnQuitLevel()
    {
        if (isrus) return "Вы точно хотите выйти\nи потерять 1 жизнь?";
        return "Do you really want to\nquit and loose 1 life?";
    }

    public string OnRestartLevel()
    {
        if (isrus) return "Вы хотите переиграть\nи потерять 1 жизнь?";
        return "Do you really want to\nrestart and loose 1 life?";
    }

    /// <summary>
    /// Every language's text contains a fixed $500; the amount is not read from any reward value.
    /// </summary>
    public string StatusUpdated()
    {
        if (isjp) return "ステータスがアップデートされました。ウォールに投稿したので、$500獲得しました。";
        if (isko) return "상태 업데이트를 완료했습니다. $500 를 획득했습니다.";
        if (isrus) return "Новый пост на твоей стене. Получи $500";
        return "Status update successfuly posted on your wall, You've just earned $500";
    }

    public string OnceDay()
    {
        if (isjp) return "一日に一度だけ投稿できます。";
        if (isko) return "하루에 한 번만 포스팅할 수 있습니다";
        if (isrus) return "Можно постить только один раз в день";
        return "You may post only once a day";
    }

    public string NoNetwork()
    {
        if (isjp) return "ネットワークがつながっていません。";
        if (isko) return "네트워크를 확인해 주세요";
        if (isrus) return "Сеть не доступна";

        return "Network is unreachable";
    }

    /// <summary>
    /// Only the Japanese, Korean and Chinese strings carry a leading space and a trailing tab; the
    /// Russian and English ones do not.
    /// </summary>
    public string GotAce()
    {
        if (isjp) return " エースをゲット\t";
        if (isko) return " 에이스를 획득하였습니다.\t";
        if (istw) return " 獲得一張ACE!\t";
        if (isrus) return "Ты получил туз!";
        return "You've got the ace";
    }

    public string Twitted()
    {
        if (isjp) return "ツイッターに投稿しました。$500獲得しました。";
        if (isko) return "트윗하셨습니다. $500 를 획득했습니다.";
        if (isrus) return "Твит опубликован. Полученно $500";
        return "Twitted succesfully. You've just earned $500";
    }



    /// <summary>
    /// There is no Japanese entry, so Japanese players see the English prompt.
    /// </summary>
    public string TaToContinue()
    {
        if (isko) return "계속하려면 클릭하세요";
        if (istw) return "點擊螢幕繼續...";
        if (isrus) return "...";
        return "tap to continue...";
    }


    public string Score()
    {
        if (isko) return "점수";
        if (istw) return "得分";
        if (isrus) return "СЧЕТ";

        return "SCORE";
    }

    /// <summary>
    /// Unlike most neighbouring methods, Korean has no entry here and falls back to English.
    /// </summary>
    public string Maximum()
    {
        if (isjp) return "最大";
        if (istw) return "最大";
        if (isrus) return "Максимум";

        return "Maximum";
    }



    public string Kills()
    {
        if (isko) return "처치";
        if (istw) return "擊殺";
        if (isrus) return "убил";

        return "kills";
    }

    public string TotalMoney()
    {
        if (isko) return "총 획득한 돈";
        if (istw) return "獲得金額";
        if (isrus) return "Всего денег";
        return "Total Money";
    }

    public string Time()
    {
        if (isko) return "시간";
        if (istw) return "時間";
        if (isrus) return "время";

        return "time";
    }

    public string Task()
    {
        if (isko) return "임무";
        if (istw) return "關卡";
        if (isrus) return "УСПЕХ";
        return "TASK";
    }



    /// <summary>
    /// The four weapon-stat labels (Damage, FireRate, Ammo, Cost) are each translated into all four
    /// languages.
    /// </summary>
    public string Damage()
    {
        if (isjp) return "ダメージ";
        if (isko) return "데미지";
        if (istw) return "傷害";
        if (isrus) return "Урон";
        return "Damage";
    }

    public string FireRate()
    {
        if (isjp) return "連射速度";
        if (isko) return "연사 속도";
        if (istw) return "開火速度";
        if (isrus) return "Скорость";
        return "Fire Rate";
    }

    public string Ammo()
    {
        if (isjp) return "弾薬";
        if (isko) return "탄약";
        if (istw) return "彈藥";
        if (isrus) return "Патрон";
        return "Ammo";
    }

    public string Cost()
    {
        if (isjp) return "コスト";
        if (isko) return "가격";
        if (istw) return "成本";
        if (isrus) return "ЦЕНА";
        return "COST";
    }

    public string ExitGame()
    {
        if (isjp) return " ゲームを終了してもよろしいですか？\t";
        if (isko) return " 게임을 끝내시겠습니까?\t";
        if (istw) return " 您確定要離開遊戲嗎?\t";
        if (isrus) return "Закрыть игру?";

        return "Are you sure to exit game?";
    }


    /// <summary>
    /// The rating prompts (AskRateApp, RateApp, RemindLater, NoRate) are translated only into
    /// Russian.
    /// </summary>
    public string AskRateApp()
    {
        if (isrus) return "Если вам понравилась игра, пожайлуста уделите минутку чтобы оценить ее. Спасибо за поддержку!";
        return "If you enjoy this game, please take a moment to rate it. Thanks for your support!";
    }

    public string RateApp()
    {
        if (isrus) return "Оценить Mafia Rush";
        return "Rate Mafia Rush";
    }

    public string RemindLater()
    {
        if (isrus) return "Напомнить мне позже";
        return "Remind me later";
    }

    public string NoRate()
    {
        if (isrus) return "Нет, спасибо!";
        return "No, thanks";
    }


    public string ResetGame()
    {
        if (isjp) return "ゲームの進行状況、お金、武器をすべてリセットしてもよろしいですか？";
        if (isko) return "돈과 무기 등 모든 게임을 초기화 하시겠습니까?";
        if (istw) return "您確定要將您所有的遊戲進度、金錢以及武器歸零嗎?";
        if (isrus) return "Сбросить прогресс игры, деньги и оружия?";
        return "Do you want to reset all game progress, money and weapons?";
    }



    /// <summary>
    /// Each of the five mode titles has an entry for all four languages.
    /// </summary>
    public string Robbery()
    {
        if (isjp) return "強盗";
        if (isko) return "강탈";
        if (istw) return "江洋大盜";
        if (isrus) return "Ограбление";
        return "Robbery";
    }

    public string Defend()
    {
        if (isjp) return "ディフェンス";
        if (isko) return "방어";
        if (istw) return "防禦戰";
        if (isrus) return "Защита";
        return "Defend";
    }

    public string Attack()
    {
        if (isjp) return "アタック";
        if (isko) return "공격";
        if (istw) return "全面進攻";
        if (isrus) return "Атака";
        return "Attack";
    }

    public string Survival()
    {
        if (isjp) return "サバイバル";
        if (isko) return "생존";
        if (istw) return "我要活下去";
        if (isrus) return "Выжить";
        return "Survival";
    }

    public string Endless()
    {
        if (isjp) return "エンドレス";
        if (isko) return "무한";
        if (istw) return "永無止盡";
        if (isrus) return "Хардкор";
        return "Endless";
    }


    /// <summary>
    /// The bag count for the current mode is read before the language is chosen, so the lookup runs
    /// even for languages whose text omits the number. curentLevelNumber is treated as 1-based, so
    /// level 1 reads entry 0.
    /// </summary>
    public string RoberryTask()
    {
        int maxMoneyBags = GameCalculator.levels_params[Game.gameMode][Level.curentLevelNumber - 1].bags;
        if (isjp) return "金を盗んで生き残れ。";
        if (isko) return "돈가방을 획득하고 살아남으세요.";
        if (istw) return "好好去搶一些錢回來吧!";
        if (isrus)
        {
            // The Russian noun form depends on the count. 3 gives "мешка", while 5 or more gives
            // "мешков". DefendTask repeats the same rule.
            if(maxMoneyBags<5)
                return "Укради " + maxMoneyBags + " мешка с деньгами и выживи";
            else
                return "Укради " + maxMoneyBags + " мешков с деньгами и выживи";
        }

        return "Get " + maxMoneyBags + " money bags and stay alive.";
    }

    public string DefendTask()
    {
        // Same lookup as RoberryTask: the bag count for the current mode at index
        // curentLevelNumber - 1.
        int maxMoneyBags = GameCalculator.levels_params[Game.gameMode][Level.curentLevelNumber - 1].bags;
        if (isjp) return "金を守りながら生き残れ。";
        if (isko) return "돈가방을 지키고 살아남으세요.";
        if (istw) return "別讓敵人輕易搶走你的錢!";
        if (isrus)
        {
            if(maxMoneyBags<5)
                return "Защити " + maxMoneyBags + " мешка с деньгами и выживи";
            else
                  return "Защити " + maxMoneyBags + " мешков с деньгами и выживи";
        }

        return "Defend " + maxMoneyBags + " money bags and stay alive.";
    }

    public string AttackTask()
    {
        if (isjp) return "爆薬を見つけて現金輸送車を破壊しろ。";
        if (isko) return "폭탄을 찾아 현금수송차량을 폭파하세오.";
        if (istw) return "找出藏起來的C4炸藥，搞定那些運鈔車";
        if (isrus) return "Найди взрывчатку и заминируй инкасатор";
        return "Find C4 and destroy the Money Truck";
    }

    /// <summary>
    /// Builds the wave counter from EnemyEmmiter's current and total waves. For wave 2 of 5,
    /// English gives "Try to survive", a line break, then "Wave 2 of 5". The text is rebuilt on
    /// each call, so it shows the wave at call time.
    /// </summary>
    public string SuvivalTask()
    {
        if (isjp) return "最後まで生き残れ。\nWave " + EnemyEmmiter.curentWave + " of " + EnemyEmmiter.totalwaves;
        if (isko) return "살아남으세요 \nWave  " + EnemyEmmiter.curentWave + " of " + EnemyEmmiter.totalwaves;
        if (istw) return "試著活下去吧…. \n第 " + EnemyEmmiter.curentWave + "波，共 " + EnemyEmmiter.totalwaves + "波";
        if (isrus) return "На выживание. Волна " + EnemyEmmiter.curentWave + " из " + EnemyEmmiter.totalwaves;
        return "Try to survive\nWave " + EnemyEmmiter.curentWave + " of " + EnemyEmmiter.totalwaves;
    }

    /// <summary>
    /// Only the Russian and English texts show the current wave; the other languages return a fixed
    /// line.
    /// </summary>
    public string EndlessTask()
    {
        if (isjp) return "最後まで生き残れ。";
        if (isko) return "살아남으세요";
        if (istw) return "試著活下去吧….";
        if (isrus) return "Постарайся выжить как можно дольше \nВолна " + EnemyEmmiter.curentWave;
        return "Just try to survive \nWave " + EnemyEmmiter.curentWave;
    }

    /// <summary>
    /// Writes its own name to the console on every call, before the language check.
    /// </summary>
    public string MisionColmpleted()
    {
        Debug.Log("MisionColmpleted");
        if (isjp) return "任務完了!";
        if (isko) return "미션 완료!";
        if (istw) return "任務，完成!";
        if (isrus) return "Задание выполнено";
        return "Mission Completed";
    }

    public string MissionFailed()
    {
        Debug.Log("MissionFailed");
        if (isjp) return "任務失敗";
        if (isko) return "미션 실패";
        if (istw) return "任務失敗";
        if (isrus) return "Это провал";
        return "Mission Failed";

    }

    public string CanBuy()
    {
        if (isjp) return " アジトでは強力な武器が購入できるぞ";
        if (isko) return "아지트에서 더욱 강력한 무기를 구매할 수 있습니다.";
        if (istw) return "在藏身處中可以買到威力更強大的武器";
        if (isrus) return "Ты можешь купить более мощное оруже в магазине";

        return "You can buy powerful weapons in the hideout";
    }

    public string TryAgain()
    {
        if (isjp) return "もう一度プレイ";
        if (isko) return "다시 도전하세요.";
        if (istw) return "再試一次";
        if (isrus) return "Просто попробуй еще раз";
        return "Just try again";
    }

    /// <summary>
    /// Maps an internal weapon name to its translation. An unknown name, English, or a language
    /// with no entry for that weapon returns wname unchanged, so the internal name serves as the
    /// English label. The order of flag checks differs between lines but has no effect, since at
    /// most one flag is set.
    /// </summary>
    public string WeaponName(string wname)
    {
        if (wname == "Sentrygun") { if (isjp) return "セントリーガン"; if (isko) return "자동기관총"; if (istw) return "機槍"; if (isrus) return "Турель"; }
        if (wname == "Mines") { if (isjp) return "地雷"; if (isko) return "지뢰"; if (istw) return "地雷"; if (isrus) return "Мины"; }
        if (wname == "Dynamite") { if (isjp) return "ダイナマイト"; if (isko) return "다이너마이트"; if (istw) return "炸藥"; if (isrus) return "Динамит"; }
        if (wname == "Grenades") { if (isko) return "수류탄"; if (isjp) return "手りゅう弾"; if (istw) return "手榴彈"; if (isrus) return "Гранаты"; }
        if (wname == "Magnum") { if (isko) return "매그넘"; if (isjp) return "マグナム"; if (istw) return "麥格農"; if (isrus) return "Магнум"; }
        if (wname == "Shotgun") { if (isko) return "샷건"; if (isjp) return "ショットガン"; if (istw) return "霰彈槍"; if (isrus) return "Шотган"; }
        if (wname == "TommyGun") { if (isko) return "기관총"; if (isjp) return "トミーガン"; if (istw) return "衝鋒槍"; if (isrus) return "Томми-ган"; }
        if (wname == "RocketLauncher") { if (isko) return "로켓 런처"; if (isjp) return "ロケットランチャー"; if (istw) return "火箭筒"; if (isrus) return "Гранатомет"; }
        if (wname == "Flamethrower") { if (isjp) return "火炎放射器"; if (isko) return "화염방사기"; if (istw) return "火焰噴射器"; if (isrus) return "Огнемет"; }
        return wname;
    }

    /// <summary>
    /// Clearing the static reference makes the next Instance access build a fresh object and read
    /// the system language again.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }
}
