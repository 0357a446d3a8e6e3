/*
 * Central table of presentation constants: the fighter layout for each side, save-file and
 * resource paths, the registry of UI panels with their layer and prefab, and the child names and
 * prefab paths used to find UI parts. GetFighterLayoutInfo picks the layout for a player side, and
 * UiInitInfo carries each panel's setup.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyCore
{
    //游戏表现内容
    public class GameDefine
    {
        public const float FighterPosHeight = 0;

        /// <summary>
        /// The player's side sits at z -4 with normal scale and 1.5 between fighters. The enemy
        /// side below sits at z 2, is scaled by 1.2, uses spacing 2 and has a higher tag height.
        /// </summary>
        public static readonly FighterLayoutInfo MyFighterLayoutInfo = new FighterLayoutInfo()
        {
            scale = Vector3.one,
            centrePos = new Vector3(0, 0, -4),
            infoOffset = new Vector3(0, 0, -0.1f),
            infoScale = Vector3.one,
            fighterSpace = 1.5f,
            tagHeight = 1.8f
        };

        public static readonly FighterLayoutInfo EnemyFighterLayoutInfo = new FighterLayoutInfo()
        {
            scale = new Vector3(1.2f, 1.2f, 1.2f),
            centrePos = new Vector3(0, 0, 2),
            infoOffset = new Vector3(0, 0, -0.1f),
            infoScale = new Vector3(1.2f, 1.5f, 1.2f),
            fighterSpace = 2,
            tagHeight = 2.1f
        };

        public struct Model
        {
            /// <summary>
            /// Save files live in a Save folder under Application.persistentDataPath and carry no
            /// extension. These paths are built once, when Model's statics are first used.
            /// </summary>
            public static readonly string SavePath = Application.persistentDataPath + "/Save/";
            public static readonly string HoldCard = SavePath + "HoldCard";
            public static readonly string CardGroup = SavePath + "CardGroup";
            public static readonly string PlayerData = SavePath + "PlayerData";
            public static readonly string CharaterSave = SavePath + "CharaterSave";

            /// <summary>
            /// The constants below are relative paths with no extension. AudioData is the one
            /// AudioManager.Awake reads its clip table from, and CardData ends in a slash, so it
            /// names a folder.
            /// </summary>
            public const string FixedDataPath = "Data/";
            public const string CardData = "Data/CardData/";
            public const string PowerText = "Data/PowerText";
            public const string TagTitel = "Data/TagTitel";
            public const string Charater = "Data/Charater";
            public const string CardShop = "Data/CardShop";
            public const string TestLevel = "Data/TestLevel";
            public const string AudioData = "Data/AudioData";
            /// <summary>
            /// The three Default entries share their last name segment with the HoldCard, CardGroup
            /// and PlayerData save files above.
            /// </summary>
            public const string DefaultHoldCard = "Data/HoldCard";
            public const string DefaultCardGroup = "Data/CardGroup";
            public const string DefaultPlayerData = "Data/PlayerData";
        }

        /// <summary>
        /// Maps each panel id to its layer, its prefab path under Panel and its script type. Only
        /// UIMain and UICardGame list layers to hide: UIMain names CardGame and UICardGame names
        /// Main. hideSelfLayer is turned off for every CardGame-layer panel and for UiNoobImg, and
        /// all other panels keep the default of true.
        /// </summary>
        public static readonly Dictionary<E_UiId, UiInitInfo> DicUiInitInfo = new Dictionary<E_UiId, UiInitInfo>()
        {
            {
                E_UiId.UIMain,
                new UiInitInfo(E_UiLayer.Main, "Panel/UIMain", typeof(UIMain), E_UiLayer.CardGame)
            },
            {
                E_UiId.UiTradingCenter,
                new UiInitInfo(E_UiLayer.Main, "Panel/UiTradingCenter", typeof(UiTradingCenter))
            },
            {
                E_UiId.UIShop,
                new UiInitInfo(E_UiLayer.Main, "Panel/UIShop", typeof(UIShop))
            },
            {
                E_UiId.UILevelSelect,
                new UiInitInfo(E_UiLayer.Main,"Panel/UILevelSelect",typeof(UILevelSelect))
            },
            {
                 E_UiId.UICardGroup,
                new UiInitInfo(E_UiLayer.Main,"Panel/UICardGroup",typeof(UICardGroup))
            },
            {
                 E_UiId.UiSupport,
                new UiInitInfo(E_UiLayer.Main,"Panel/UiSupport",typeof(UiSupport))
            },
            {
                 E_UiId.UiCharacter,
                new UiInitInfo(E_UiLayer.Main,"Panel/UiCharacter",typeof(UiCharacter))
            },
            {
                 E_UiId.UiPy,
                new UiInitInfo(E_UiLayer.Main,"Panel/UiPy",typeof(UiPy))
            },
            {
                 E_UiId.UiFighterStatus,
                new UiInitInfo(E_UiLayer.CardGame,"Panel/UiEmptyNoImg",typeof(UiFighterStatus))
                {
                    hideSelfLayer=false
                }
            },
            {
                 E_UiId.UiFighterControl,
                new UiInitInfo(E_UiLayer.CardGame, "Panel/UiFighterControl", typeof(UiFighterControl))
                {
                    hideSelfLayer=false
                }
            },
            {
                 E_UiId.UICardGame,
                new UiInitInfo(E_UiLayer.CardGame,"Panel/UICardGame",typeof(UICardGame),E_UiLayer.Main)
                {
                    hideSelfLayer=false
                }
            },
            {
                 E_UiId.UIWinner,
                new UiInitInfo(E_UiLayer.CardGame,"Panel/UIWinner",typeof(UIWinner))
                {
                    hideSelfLayer=false
                }
            },
            {
                 E_UiId.UiSelectTarget,
                new UiInitInfo(E_UiLayer.CardGame,"Panel/UiEmptyMayRay",typeof(UiSelectTarget))
                {
                    hideSelfLayer=false
                }
            },
            {
                 E_UiId.UIMenu,
                new UiInitInfo(E_UiLayer.Menu,"Panel/UIMenu",typeof(UIMenu))
            },
             {
                 E_UiId.UIInfo,
                new UiInitInfo(E_UiLayer.Highest,"Panel/UIInfo",typeof(UIInfo))
            },
             {
                 E_UiId.UiNoobImg,
                new UiInitInfo(E_UiLayer.Highest,"Panel/UiNoobImg",typeof(UiNoobImg))
                {
                    hideSelfLayer=false
                }
            },
        };

        /// <summary>
        /// Setup record for one panel. layerHideOnShow is copied from the params array, so an entry
        /// with no extra layers gets an empty list, not null.
        /// </summary>
        public class UiInitInfo
        {
            public string prefabPath;
            public Type script;
            public E_UiLayer layer;
            public List<E_UiLayer> layerHideOnShow;
            /// <summary>
            /// The registry overrides this default through an object initializer, which runs after
            /// the constructor.
            /// </summary>
            public bool hideSelfLayer = true;
            public UiInitInfo(E_UiLayer layer, string prefabPath, Type script, params E_UiLayer[] layerHideOnShow)
            {
                this.layer = layer;
                this.script = script;
                this.prefabPath = prefabPath;
                this.layerHideOnShow = new List<E_UiLayer>(layerHideOnShow);
            }
        }

        public struct Prefab
        {
            public const string WorldCanvasPath = "WorldCanvas";
            public const string canvasPath = "Canvas";
            public const string LayerPath = "Layer";
        }

        public struct Card
        {
            public const string Select = "Select";

            public const string Icon = "Icon";
            public const string Name = "Name";
            public const string Level = "Level";
            public const string Atk = "Atk";
            public const string Life = "Life";
            public const string Alive = "Alive";
            public const string Power = "Power";
            public const string PowerBg = "PowerBg";
            public const string PowerTitle = "PowerTitle";
            public const string SliderLife = "SliderLife";
        }

        public class WorldUiPrefab
        {
            /// <summary>
            /// Prefab paths under UguiPrefab/World, kept apart from the panel prefabs under Panel
            /// in the registry.
            /// </summary>
            public const string Fighter = "UguiPrefab/World/Fighter";
            public const string WorldFighterInfo = "UguiPrefab/World/FighterInfo";
        }

        public class OtherUiPrefab
        {
            public const string GoodsItemPath = "UguiPrefab/GoodsItem";
            public const string CardPath = "UguiPrefab/Card";
            public const string GroupItem = "UguiPrefab/GroupItem";
            public const string GroupInfoItem = "UguiPrefab/GroupInfoItem";
            public const string LevelItem = "UguiPrefab/LevelItem";
            public const string SelectTarget = "UguiPrefab/SelectTarget";
            public const string MsgOnlyText = "UguiPrefab/MsgPop/MsgOnlyText";
            public const string MsgDoubleBtnFixedWidth = "UguiPrefab/MsgPop/MsgFixedWidth";
            /// <summary>
            /// MsgDoubleBtnFixedWidth and MsgDoubleBtnFullWidth point at prefabs whose file names
            /// differ from the constant names, so search by value when tracing them.
            /// </summary>
            public const string MsgDoubleBtnFullWidth = "UguiPrefab/MsgPop/MsgFullWidthScroll";
            public const string FullText = "UguiPrefab/MsgPop/FullText";
        }

        public struct GoodsItem
        {
            public const string Money = "Money";
            public const string BtnBuy = "BtnBuy";
            /// <summary>
            /// HoldNum maps to the child named Have, not to a name matching the constant.
            /// </summary>
            public const string HoldNum = "Have";

            public static readonly Vector3 CardPos = new Vector3(0, 30, 0);
        }

        public struct GroupInfoItem
        {
            /// <summary>
            /// Several values here are slash-separated paths such as Have/ValueBg/Value, which
            /// Transform.Find and GameTool.GetChild both accept as relative paths.
            /// </summary>
            public const string Select = "Have/Select";
            public const string Name = "Name";
            public const string Level = "Level";
            public const string Atk = "Atk";
            public const string Life = "Life";
            public const string Power = "Power";
            public const string Have = "Have/ValueBg/Value";
            public const string Sub = "Have/Sub";
            public const string Add = "Have/Add";
        }

        public class OtherUi
        {
            public class PopMsg
            {
                public const string BtnOk = "BtnOk";
                public const string BtnCancel = "BtnCancel";
                public const string Title = "Title";
                public const string Text = "MsgText";
                public const string ViewContent = "Content";

                public const string Window = "Window";
                /// <summary>
                /// The space is part of the name and matches the default name Unity gives a new
                /// Scroll View object.
                /// </summary>
                public const string ScrollView = "Scroll View";
            }
        }

        public static FighterLayoutInfo GetFighterLayoutInfo(MyCardCore.E_Player player)
        {
            // Only My and Enemy have layouts, and any other E_Player value falls through to
            // default(FighterLayoutInfo).
            switch (player)
            {
                case MyCardCore.E_Player.My:
                    return MyFighterLayoutInfo;
                case MyCardCore.E_Player.Enemy:
                    return EnemyFighterLayoutInfo;
                default:
                    break;
            }

            return default(FighterLayoutInfo);
        }
    }
}
