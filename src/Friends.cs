/*
 * Keeps one FriendSetting per friend type. Each ties a UI button, a world prefab that sits on a
 * Stool, and a skill together. Awake runs Init for each one. A UI click seats the friend on the
 * last clicked stool. A click on the seated prefab queues a skill coroutine in
 * GridManager.CharFunc when the board and mana allow it. GainExp grows exp only for seated
 * friends. Save and Load keep exp and the stool's name in PlayerPrefs.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Friends : MonoBehaviour, ISaveLoad
{
    [HideInInspector]
    public FriendSetting[] settings;
    [System.Serializable]
    public class FriendSetting
    {
        public FriendType Type;

        public EventTrigger UI;

        public WorldEventTrigger Prefab;

        public Sprite IdleSprite;

        public enum SkillType
        {
            Make,
            RemoveAll,
        }
        public SkillType Skill;
        
        public byte Tile;

        /// <summary>
        /// Exp is capped at 50001, and isMaster is true only at that cap; expPercent of 25000 is
        /// about 0.5.
        /// </summary>
        const int MaxExp = 50000 + 1;
        int _exp;

        public Stool stool;

        const float delay = 0.3f;

        /// <summary>
        /// Skills cost 1 for Make and 2 for RemoveAll; any other value gives int.MaxValue.
        /// </summary>
        public int cost
        {
            get
            {
                switch (Skill)
                {
                    case SkillType.Make:
                        return 1;
                    case SkillType.RemoveAll:
                        return 2;
                    default:
                        return int.MaxValue;
                }
            }
        }
        public int exp
        {
            get => _exp;
            set
            {
                // The button is revealed only on the change from 0 to a positive value, such as
                // the first GainExp or a Load of saved exp; setting exp back to 0 does not hide
                // it.
                if (_exp == 0 && value > 0)
                    UI.gameObject.SetActive(true);

                // Only the upper bound is clamped; negative values are stored unchanged.
                _exp = Mathf.Min(MaxExp, value);
            }
        }
        public float expPercent
        {
            get => (exp / (float)MaxExp);
        }
        public bool isMaster
        {
            get => (exp == MaxExp);
        }

        /// <summary>
        /// Make and RemoveAll run inside GridManager's turn loop through CharFunc, spend mana, then
        /// hold the loop for 0.3 seconds.
        /// </summary>
        private IEnumerator Make(TileMap map, SkillBar sbar)
        {
            map.RandomGen(Tile);
            sbar.Cost(cost);
            yield return new WaitForSeconds(delay);
        }
        private IEnumerator RemoveAll(TileMap map, SkillBar sbar)
        {
            map.RandomRemoveAll(Tile);
            sbar.Cost(cost);
            yield return new WaitForSeconds(delay);
        }

        /// <summary>
        /// Any friend already on the target stool is unseated and hidden first, so a stool holds
        /// one friend. When no stool in the scene is left free, the Olando popup starts; FriendGet
        /// shows it only while Olando's exp is zero.
        /// </summary>
        public void SetStool(FriendSetting[] EveryFriend, Stool target)
        {
            if (target == null) return;

            // stool replace
            foreach (var f in EveryFriend.Where(f => f.stool == target))
            {
                f.stool = null;
                f.Prefab.gameObject.SetActive(false);
            }

            stool = target;
            Prefab.transform.position = stool.WorldAnchorPos;
            Prefab.transform.rotation = target.transform.rotation;
            Prefab.gameObject.SetActive(true);

            var destUncalledStools = FindObjectsOfType<Stool>().Except(EveryFriend.Select(f => f.stool));
            bool anyUncalledStool = destUncalledStools.Any();

            if (!anyUncalledStool)
            {
                var getter = FindObjectOfType<FriendGet>();
                getter.StartCoroutine(getter.Get(FriendType.Olando));
            }
        }
        public void Init(GridManager gm, TileMap map, SkillBar skill, SoundEffect se, FriendSetting[] EveryFriend)
        {
            var statusText = UI.GetComponentInChildren<Text>();
            var statusImg = UI.GetComponentsInChildren<Image>().Last();
            
            // Tile numbers start at 1 here, since the sprite comes from tilePrefabs[Tile - 1].
            statusImg.sprite = map.tilePrefabs[Tile - 1].sprite;
            statusImg.type = Image.Type.Simple;
            statusImg.preserveAspect = true;

            System.Action skillFunc = null;
            switch (Skill)
            {
                case SkillType.Make:
                    skillFunc = () =>
                    {
                        // Make needs an empty cell and enough mana; otherwise only the fail sound
                        // plays.
                        if(map.anyEmpty && skill.CanCost(cost))
                        {
                            gm.CharFunc = Make(map, skill);
                        }
                        else
                        {
                            se.Play(SoundEffect.Sound.SkillFail);
                        }
                    };

                    statusText.text = "Create";
                    break;

                case SkillType.RemoveAll:
                    skillFunc = () =>
                    {
                        // RemoveAll needs at least one unit tile whose power equals Tile.
                        if (map.UnitTiles().Any(t => t.power == Tile) && skill.CanCost(cost))
                        {
                            gm.CharFunc = RemoveAll(map, skill);
                        }
                        else
                        {
                            se.Play(SoundEffect.Sound.SkillFail);
                        }
                    };

                    statusText.text = "Wipe";
                    break;
            }
            Prefab.MouseClick += skillFunc;
            // The prefab stays hidden until SetStool places it, and the button until the first
            // exp.
            Prefab.gameObject.SetActive(false);
            
            UI.AddEvent(EventTriggerType.PointerClick, (BaseEventData e) =>
            {
                // When no stool has been clicked, lastClicked is null and SetStool returns at
                // once.
                SetStool(EveryFriend, Stool.lastClicked);
            });

            UI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every setting gets the same scene references and the full array, which SetStool needs to
    /// unseat other friends.
    /// </summary>
    private void Awake()
    {
        var gm = FindObjectOfType<GridManager>();
        var map = FindObjectOfType<TileMap>();
        var sbar = FindObjectOfType<SkillBar>();
        var se = FindObjectOfType<SoundEffect>();

        foreach (var set in settings)
            set.Init(gm, map, sbar, se, settings);
    }

    public void GainExp(int exp)
    {
        // Only seated friends gain exp.
        foreach(var set in settings.Where(set => set.stool))
        {
            set.exp += exp;
        }
    }

    /// <summary>
    /// For FriendType.Dust the keys are "Dustexp" and "Duststool".
    /// </summary>
    public static string ExpKey(FriendType value)
    {
        return $"{value.ToString()}exp";
    }
    public static string StoolKey(FriendType value)
    {
        return $"{value.ToString()}stool";
    }

    public bool Save()
    {
        foreach (var set in settings)
        {
            PlayerPrefs.SetInt(ExpKey(set.Type), set.exp);
            // Unseated friends delete their stool key, so Load leaves them off every stool.
            if (set.stool)
                PlayerPrefs.SetString(StoolKey(set.Type), set.stool.name);
            else
                PlayerPrefs.DeleteKey(StoolKey(set.Type));
        }

        return true;
    }
    public bool Load()
    {
        foreach(var set in settings)
        {
            // Exp is restored before seating. Stools are matched by GameObject name, so a name
            // that no longer exists is skipped. Seating the last free stool here can also start
            // the Olando popup.
            set.exp = PlayerPrefs.GetInt(ExpKey(set.Type), 0);
            if(PlayerPrefs.HasKey(StoolKey(set.Type)))
            {
                var savedName = PlayerPrefs.GetString(StoolKey(set.Type));
                var savedStool = FindObjectsOfType<Stool>().FirstOrDefault(s => s.name == savedName);
                if (savedStool)
                    set.SetStool(settings, savedStool);
            }
        }

        return true;
    }
}
