// Stands in for the scenes and level prefabs that the Unity editor would save: objects under the
// names the scripts look up, serialized fields set, buttons wired, blank placeholder sprites and clips.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The two scenes and the level prefabs, as the editor would have saved them: objects under the
    /// names the scripts' Find paths use, serialized fields set, buttons wired to public methods.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// DeclaredOnly makes GetField look only at the one type it is called on, so Set has to
        /// walk base types itself to reach a field declared on a base class; Static lets the same
        /// flags find static fields.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Both ColorControl's empty-cell colour and the starting colour of every prefab cell's
        /// SpriteRenderer, so the cells of a fresh level already have the colour
        /// ColorControl.NodeEmpty reports.
        /// </summary>
        static readonly Color Empty = new Color(0.85f, 0.85f, 0.85f, 1f);
        /// <summary>
        /// Order matches EMode's numbering, so index m is cast to (EMode)m; the names also become
        /// the group names in the level list, the prefab folders under "Resources" and part of the
        /// StarLockUI field names.
        /// </summary>
        static readonly string[] Modes = { "Easy", "Normal", "Hard", "VeryHard" };

        /// <summary>Sets a (private, serialized) field of an object, or a static one when target is a Type.</summary>
        public static void Set(object target, string field, object value)
        {
            // A Type target means a static field on that type; target.GetType() would give the
            // reflection type object itself. The loop climbs BaseType until it runs past object.
            for (var t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, All);
                // A static field is set with a null instance. The first match wins, so a field in
                // a derived class hides a base field of the same name.
                if (f != null) { f.SetValue(f.IsStatic ? null : target, value); return; }
            }
            // Reached only when no type in the chain declares the field, so a misspelt field name
            // stops the scene build instead of leaving a serialized field at its default.
            throw new MissingFieldException(target.ToString(), field);
        }

        /// <summary>
        /// Player sets this as Engine.SceneBuilder; index 0 is the menu and every other index
        /// builds the one level scene.
        /// </summary>
        public static void Build(int index)
        {
            if (index == 0) Menu(); else LevelScene();
        }

        // ---------------------------------------------------------------- helpers

        static GameObject Go(string name, Transform parent = null, bool ui = true)
        {
            var g = new GameObject(name);
            // UI objects get a RectTransform; Root passes ui false for scene roots and prefab
            // parts.
            if (ui) g.AddComponent<RectTransform>();
            // worldPositionStays false keeps the local values, so a localPosition set afterwards
            // is relative to the parent.
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        static GameObject Go(string name, GameObject parent) => Go(name, parent.transform);

        static TextMeshProUGUI Txt(string name, GameObject parent, string text = "")
        {
            var t = Go(name, parent).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Fill defaults to 1; the star images of the level buttons and the completion panel pass
        /// 0.
        /// </summary>
        static Image Img(string name, GameObject parent, float fill = 1f)
        {
            var i = Go(name, parent).AddComponent<Image>();
            i.fillAmount = fill;
            return i;
        }

        static GameObject Btn(string name, GameObject parent, params UnityAction[] onClick) => Wire(Go(name, parent), onClick);

        static GameObject Wire(GameObject g, params UnityAction[] onClick)
        {
            var b = g.AddComponent<Button>();
            // Listeners are added in the order given, so the Leaderboard button calls
            // menu.OpenLeaderboard before board.Open.
            foreach (var a in onClick) b.onClick.AddListener(a);
            // Every wired button also gets a SoundClickUI.
            g.AddComponent<SoundClickUI>();
            return g;
        }

        /// <summary>
        /// A parentless, non-UI object, which makes it a scene root that Player.Resolve can find by
        /// name.
        /// </summary>
        static T Root<T>(string name) where T : Component => Go(name, null, false).AddComponent<T>();

        static Sprite Sprite(string name)
        {
            // A placeholder whose only content is its name, which is what Player's show prints for
            // an Image's sprite.
            var s = new Sprite();
            s.name = name;
            return s;
        }

        static AudioClip Clip(string name)
        {
            var c = new AudioClip();
            c.name = name;
            return c;
        }

        static Camera Cam()
        {
            var c = Root<Camera>("Main Camera");
            // Half height of 6 world units, seen from z -10 towards the plane at z 0.
            c.orthographicSize = 6f;
            c.transform.position = new Vector3(0f, 0f, -10f);
            return c;
        }

        static void Common()
        {
            // Called by both scenes: ManualSingleton keeps nothing across scenes, so each scene
            // needs its own AudioController with its two sources.
            Root<EventSystem>("EventSystem");
            var audio = Root<AudioController>("AudioController");
            var music = audio.gameObject.AddComponent<AudioSource>();
            var sfx = audio.gameObject.AddComponent<AudioSource>();
            Set(audio, "_music", music);
            Set(audio, "_sfx", sfx);
            // Each clip is named after its field without the underscore, e.g. "_click" gives
            // "click".
            foreach (var f in new[] { "_click", "_place", "_replace", "_complete" }) Set(audio, f, Clip(f.Substring(1)));
            // Three clips, matching the 0 to 2 index that PlayStars takes.
            Set(audio, "_stars", new[] { Clip("star1"), Clip("star2"), Clip("star3") });
        }

        // ---------------------------------------------------------------- scene 0: menu

        static void Menu()
        {
            Cam();
            Common();
            var stars = Root<StarControl>("StarControl");
            // Two levels per mode, matching the two prefabs per mode built in BuildResources.
            stars.EasyMaxLevel = stars.NormalMaxLevel = stars.HardMaxLevel = stars.VeryHardMaxLevel = 2;
            // Star thresholds for unlocking the later modes grow by 4 per mode; Easy has none.
            stars.NormalLockStars = 4;
            stars.HardLockStars = 8;
            stars.VeryHardLockStars = 12;
            Root<Notification>("Notification");
            Root<IAPManager>("IAPManager");
            var board = Root<Leaderboard>("Leaderboard");
            Root<Admob>("Admob");

            var canvas = Go("Canvas");
            canvas.AddComponent<Canvas>();
            // MenuControl sits on the Canvas object itself; the buttons below call its public
            // methods.
            var menu = canvas.AddComponent<MenuControl>();
            var effect = Go("Effect", canvas).AddComponent<ParticleSystem>();

            var main = Go("Menu", canvas);
            Txt("CurrentLevel", main);
            var title = Txt("Level", main);
            Btn("Play", main, menu.Play);
            // A lambda wraps each method that needs an argument, since a button listener takes
            // none.
            Btn("Levels", main, () => menu.OpenLevel(true));
            Btn("Setting", main, () => menu.SettingPanel(true));
            Btn("Leaderboard", main, menu.OpenLeaderboard, board.Open);
            var removeAds = Btn("RemoveAds", main, menu.BuyRemoveAds);
            var newLevel = Txt("NewLevel", main, "NEW").gameObject;

            var list = Go("Level", canvas);
            var scroll = list.AddComponent<LevelScrollUI>();
            var locks = list.AddComponent<StarLockUI>();
            Btn("Back", list, menu.OpenMenu);
            // The text content is only shown; nothing looks it up.
            var soon = Txt("ComingSoon", list, "更多关卡即将推出").gameObject;
            var view = Go("Scroll View", list);
            // Content sits under Viewport under Scroll View, so its path is "Canvas/Level/Scroll
            // View/Viewport/Content".
            var content = Go("Content", Go("Viewport", view));
            var buttons = new LevelButtonUI[4][];
            var titles = new RectTransform[4];
            for (int m = 0; m < 4; m++)
            {
                var group = Go(Modes[m], content);
                // Each mode group is 800 units below the one before in Content's local space, e.g.
                // Hard (m 2) at y -1600.
                group.transform.localPosition = new Vector3(0f, -800f * m, 0f);
                buttons[m] = new[] { LevelButton(group, (EMode)m, 0), LevelButton(group, (EMode)m, 1) };
                titles[m] = Txt("Title", group).GetComponent<RectTransform>();
                // Easy has no lock, so only Normal, Hard and VeryHard build one.
                if (m == 0) continue;
                var lockObj = Go("Lock", group);
                // The field name comes from the mode name with a lower-case first letter:
                // "VeryHard" gives "_veryHardLock" and "_veryHardStars"; the Stars text is a child
                // of the lock object.
                Set(locks, "_" + char.ToLower(Modes[m][0]) + Modes[m].Substring(1) + "Lock", lockObj);
                Set(locks, "_" + char.ToLower(Modes[m][0]) + Modes[m].Substring(1) + "Stars", Txt("Stars", lockObj));
            }
            Set(scroll, "_scroll", view.AddComponent<ScrollRect>());
            Set(scroll, "_content", content.GetComponent<RectTransform>());
            Set(scroll, "_easyTitle", titles[0]);
            Set(scroll, "_normalTitle", titles[1]);
            Set(scroll, "_hardTitle", titles[2]);
            // Names must match the LevelScrollUI fields exactly as spelt there, or Set throws.
            Set(scroll, "_veryHardTile", titles[3]);

            var setting = Go("Setting", canvas);
            Txt("Title", setting);
            Btn("Rate", setting, menu.Rate);
            SoundButton(setting, "Music", true);
            SoundButton(setting, "Sound", false);
            Btn("Close", setting, () => menu.SettingPanel(false));

            Set(menu, "_effectCurrentLevel", effect);
            Set(menu, "_levelTitle", title);
            Set(menu, "_levelScroll", scroll);
            Set(menu, "_starLock", locks);
            Set(menu, "_menu", main);
            Set(menu, "_level", list);
            Set(menu, "_setting", setting);
            Set(menu, "_removeAds", removeAds);
            Set(menu, "_newLevel", newLevel);
            Set(menu, "_comingSoon", soon);
            Set(menu, "_easy", buttons[0]);
            Set(menu, "_normal", buttons[1]);
            Set(menu, "_hard", buttons[2]);
            Set(menu, "_veryHard", buttons[3]);
            // The level list and settings start inactive so only the main menu shows; show skips
            // inactive objects.
            list.SetActive(false);
            setting.SetActive(false);
        }

        /// <summary>A level button: named by its sibling index (as its OnValidate does); the face "Unlocked" holds the Button and the stars.</summary>
        static LevelButtonUI LevelButton(GameObject group, EMode mode, int index)
        {
            // Named "1" and "2" from the index, giving click paths such as "Canvas/Level/Scroll
            // View/Viewport/Content/Easy/1/Unlocked".
            var g = Go((index + 1).ToString(), group);
            // Index 0 lands at x -150 and index 1 at x 150.
            g.transform.localPosition = new Vector3(-150f + 300f * index, -200f, 0f);
            var ui = g.AddComponent<LevelButtonUI>();
            var number = Txt("Text", g, g.name);
            // The clickable part is the face, not the button root; it starts inactive, and click
            // skips inactive objects, so it cannot be clicked until it is activated.
            var face = Btn("Unlocked", g, ui.SelectLevel);
            // Three stars under the face, all empty.
            var stars = Enumerable.Range(1, 3).Select(i => Img("Star" + i, face, 0f)).ToArray();
            var current = Go("Current", g);
            Txt("Go", current);
            face.SetActive(false);
            current.SetActive(false);
            Set(ui, "_mode", mode);
            Set(ui, "_child", face);
            Set(ui, "_go", current);
            Set(ui, "_level", number);
            Set(ui, "_stars", stars);
            return ui;
        }

        static void SoundButton(GameObject parent, string name, bool music)
        {
            var g = Go(name, parent);
            var ui = g.AddComponent<SoundButtonUI>();
            Set(ui, "_isButtonMusic", music);
            Set(ui, "_buttonImage", g.AddComponent<Image>());
            Set(ui, "_spriteOn", Sprite(name + "On"));
            Set(ui, "_spriteOff", Sprite(name + "Off"));
            // The Button is added after the Image that _buttonImage points to, on the same object.
            Wire(g, ui.Switch);
        }

        // ---------------------------------------------------------------- scene 1: level

        static void LevelScene()
        {
            var cam = Cam();
            // The level scene's camera also carries CameraControl.
            cam.gameObject.AddComponent<CameraControl>();
            Common();
            var colors = Root<ColorControl>("ColorControl");
            Set(colors, "_nodeEmpty", Empty);
            // Five palette colours: GetColors deals them without repeats, so only a sixth colour
            // in one call repeats one.
            Set(colors, "_colors", new[] { new Color(0.93f, 0.26f, 0.21f), new Color(0.13f, 0.59f, 0.95f), new Color(0.3f, 0.69f, 0.31f), new Color(1f, 0.76f, 0.03f), new Color(0.61f, 0.15f, 0.69f) });
            Root<HintControl>("HintControl");
            Root<InputControl>("InputControl");
            var control = Root<LevelControl>("LevelControl");
            var place = Root<ParticleSystem>("EffectPlace");

            var canvas = Go("Canvas");
            var canvasC = canvas.AddComponent<Canvas>();
            var share = canvas.AddComponent<ScreenshotShare>();

            var rate = Go("Rate", canvas);
            var rateUI = rate.AddComponent<RateUI>();
            var getHint = Txt("GetHint", rate, "+5");
            Btn("Rate", rate, rateUI.Rate);
            // Close only hides the rate panel; it calls no script.
            Btn("Close", rate, () => rate.SetActive(false));
            Set(rateUI, "_getHint", getHint.gameObject);

            var play = Go("Gameplay", canvas);
            var playAnim = play.AddComponent<Animator>();
            var title = Txt("Title", play);
            var starsObj = Go("Stars", play);
            // The gameplay stars start full, unlike the empty completion stars below.
            var stars = Enumerable.Range(1, 3).Select(i => Img("Star" + i, starsObj)).ToArray();
            Btn("Back", play, control.QuitLevel);
            Btn("Restart", play, control.Restart);
            var hint = Go("Hint", play);
            var hintUI = hint.AddComponent<HintUI>();
            // Hint is itself a button, its child Video a second one, and Video's child Close a
            // third: "Canvas/Gameplay/Hint/Video/Close".
            Wire(hint, hintUI.UseHint);
            var video = Btn("Video", hint, hintUI.ShowReward);
            Btn("Close", video, hintUI.TurnOff);
            Set(hintUI, "_value", Txt("Value", hint));
            Set(hintUI, "_time", Txt("Time", hint));
            Set(hintUI, "_video", video.AddComponent<Animation>());
            Set(hintUI, "_scale", hint.AddComponent<Animator>());

            var done = Go("Complete", canvas);
            var doneAnim = done.AddComponent<Animator>();
            Txt("Complete", done, "完成");
            var title2 = Txt("Title", done);
            var doneStars = Go("Stars", done);
            var starUI = doneStars.AddComponent<StarCompleteUI>();
            var bigStars = Enumerable.Range(1, 3).Select(i => Img("Star" + i, doneStars, 0f)).ToArray();
            Set(starUI, "_starComplete", bigStars);
            // One particle effect per big star, a child of that star, in the same index order as
            // _starComplete.
            Set(starUI, "_starEffect", bigStars.Select(s => Go("Effect", s.gameObject).AddComponent<ParticleSystem>()).ToArray());
            Btn("Next", done, control.NextLevel);
            var replay = Btn("Replay", done, control.Replay);
            Btn("Menu", done, control.QuitLevel);
            Btn("Share", done, share.Share);
            Btn("Rate", done, rateUI.Show);
            var logo = Txt("Logo", done, "色块问路");
            var area = Go("ShareArea", done).GetComponent<RectTransform>();
            // (540, 960) is the centre of a 1080 by 1920 area, the same portrait ratio used for
            // _rectView; the square share area spans the full 1080 width.
            area.localPosition = new Vector3(540f, 960f, 0f);
            area.sizeDelta = new Vector2(1080f, 1080f);
            Set(share, "_canvas", canvasC);
            Set(share, "_rect", area);
            Set(share, "_turnOffButton", logo.gameObject);

            var thanks = Go("Thanks", canvas);
            Txt("Title", thanks);
            Txt("Content", thanks);
            Btn("Menu", thanks, control.QuitLevel);
            var border = Go("Border", canvas);
            var flash = Go("Flash", canvas).AddComponent<Animation>();

            Set(control, "_effectPlace", place);
            Set(control, "_starComplete", starUI);
            Set(control, "_rate", rateUI);
            Set(control, "_replay", replay);
            Set(control, "_thanks", thanks);
            Set(control, "_border", border);
            Set(control, "_gameplay", playAnim);
            Set(control, "_complete", doneAnim);
            Set(control, "_flash", flash);
            Set(control, "_starGameplay", stars);
            // The level title appears twice: in the gameplay panel and in the completion panel.
            Set(control, "_titleLevels", new[] { title, title2 });
            // Rate, Thanks and Border start hidden; Gameplay and Complete are left active.
            rate.SetActive(false);
            thanks.SetActive(false);
            border.SetActive(false);
        }

        // ---------------------------------------------------------------- level prefabs

        /// <summary>The level prefabs under the kept, inactive root "Resources": Resources.Load("Easy/1") finds "Resources/Easy/1".</summary>
        public static void BuildResources()
        {
            var root = Go("Resources", null, false);
            // Inactive, so the components of the stored prefabs never run; DontDestroyOnLoad keeps
            // the root through scene loads.
            root.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(root);
            var modes = Modes.Select(m => Go(m, root.transform, false)).ToArray();
            var x3 = new[] { 0, 1, 2 };
            // All nine points of a 3 by 3 grid, x-major: (0,0), (0,1), (0,2), (1,0) and so on.
            var grid3 = x3.SelectMany(x => x3.Select(y => (x, y))).ToArray();
            // Easy/1 is the only tutorial: three cells in a row and one Horizontal piece whose
            // hint cell is (0,0).
            Prefab(modes[0], "1", new[] { (-1, 0), (0, 0), (1, 0) }, true, (Rules.Horizontal, 0, 0));
            Prefab(modes[0], "2", new[] { (0, 0), (1, 0), (0, 1), (1, 1) }, false, (Rules.Right, 0, 1), (Rules.Right, 0, 0));
            // Keeping y below 2 leaves six cells, two rows of three.
            Prefab(modes[1], "1", grid3.Where(c => c.y < 2).ToArray(), false, (Rules.Up_Right, 0, 0), (Rules.Right, 1, 0));
            Prefab(modes[1], "2", grid3.Where(c => c.x < 2).ToArray(), false, (Rules.Vertical, 0, 1), (Rules.Vertical, 1, 1));
            Prefab(modes[2], "1", new[] { (0, 0), (-1, 0), (1, 0), (0, -1), (0, 1) }, false, (Rules.Horizontal, 0, 0), (Rules.Up, 0, 1), (Rules.Down, 0, -1));
            Prefab(modes[2], "2", grid3, false, (Rules.Horizontal_Up_Down, 1, 1), (Rules.Right, 0, 2), (Rules.Right, 1, 0));
            Prefab(modes[3], "1", grid3, false, (Rules.Up_Left_Right, 1, 0), (Rules.Up, 0, 0), (Rules.Up, 2, 0));
            // Four cells in a row with a gap at x 0.
            Prefab(modes[3], "2", new[] { (-2, 0), (-1, 0), (1, 0), (2, 0) }, false, (Rules.Right, -2, 0), (Rules.Left, 2, 0));
        }

        /// <summary>Cells (Node with its SpriteRenderer) at the points; pieces (Routes, SpriteRenderer, 1x1 BoxCollider2D) two apart, 2 below the grid.</summary>
        static void Prefab(GameObject mode, string name, (int x, int y)[] cells, bool tutorial, params (Rules rule, int x, int y)[] pieces)
        {
            var g = Go(name, mode.transform, false);
            var level = tutorial ? g.AddComponent<LevelTutorial>() : g.AddComponent<Level>();
            var nodes = cells.Select(c =>
            {
                // Cells sit at their grid point in the level's local space, one unit per cell,
                // named e.g. "Cell(-1,0)".
                var n = Go($"Cell({c.x},{c.y})", g.transform, false);
                n.transform.localPosition = new Vector3(c.x, c.y, 0f);
                var sr = n.AddComponent<SpriteRenderer>();
                sr.color = Empty;
                var node = n.AddComponent<Node>();
                Set(node, "_sprite", sr);
                return node;
            }).ToArray();
            int minX = cells.Min(c => c.x), maxX = cells.Max(c => c.x), minY = cells.Min(c => c.y), maxY = cells.Max(c => c.y);
            // Pieces are two units apart, so starting at the grid's middle x minus (count - 1)
            // centres the row; Hard/1: cells x -1 to 1, three pieces, (-1+1)/2 - 2 = -2, so pieces
            // at -2, 0 and 2.
            int first = (minX + maxX) / 2 - (pieces.Length - 1);
            var routes = pieces.Select((p, i) =>
            {
                var r = Go($"Piece{i + 1}:{p.rule}", g.transform, false);
                // The piece row lies two units below the lowest cell.
                r.transform.localPosition = new Vector3(first + 2 * i, minY - 2, 0f);
                r.AddComponent<SpriteRenderer>();
                // Each piece gets a one-unit BoxCollider2D, the area a pointer press can hit.
                r.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
                var routesC = r.AddComponent<Routes>();
                Set(routesC, "_rules", new[] { p.rule });
                // The piece's hint cell, in the same level-local coordinates as the cells.
                routesC.HintPos = new Vector3(p.x, p.y, 0f);
                return routesC;
            }).ToArray();
            // Bounds cover both grid and piece row with a one-unit margin; bottom is one unit
            // under the piece row. Hard/1: left -3, right 3, bottom -4, top 2, so _camPos is (0,
            // -1, -10).
            float left = Math.Min(minX, first) - 1f, right = Math.Max(maxX, first + 2 * (pieces.Length - 1)) + 1f;
            float bottom = minY - 3f, top = maxY + 1f;
            Set(level, "_nodes", nodes);
            Set(level, "_routes", routes);
            Set(level, "_camPos", new Vector3((left + right) / 2f, (bottom + top) / 2f, -10f));
            // Larger of half height plus 1 and half width times 1920/1080 plus 1, the latter being
            // the half height a portrait 1080 by 1920 view needs to fit the width; Hard/1: 4
            // against 3 × 1.78 + 1 ≈ 6.33, so 6.33.
            Set(level, "_rectView", Math.Max((top - bottom) / 2f + 1f, (right - left) / 2f * 1920f / 1080f + 1f));
            Set(level, "_timeCount", new[] { 10, 10, 10 });
            if (!tutorial) return;
            // Only the tutorial gets a route position and three hidden step objects, named "Step1"
            // to "Step3" and set into _step1 to _step3.
            Set(level, "_posRoute1", Vector2.zero);
            for (int i = 1; i <= 3; i++)
            {
                var step = Go("Step" + i, g.transform, false);
                step.SetActive(false);
                Set(level, "_step" + i, step);
            }
        }
    }
}
