// throwaway: empty types so the compiler binds method bodies
public class BattleField{} public class BattleRandom{} public class BattleState{} public class BodyPartParam{} public class BundleChecksumMgr{} public class CircleScreenClip{} public class Clock{}
public class CompactArray<T>{} public class CustomerQueueItem{} public class DishLearned{} public class EventDelegate{} public class EventMgr{} public class FaceExpression{} public class FaceExpressionFrame{}
public class GUIFrame{} public class GUIFrameMgr{} public class GUIFrameWrapper{} public class GUIMsg{} public class GUIMsgMgr{} public class GameState{} public class GameStateMgr{} public class GameStateParam{}
public class IAPMgr{} public interface IDislikeInteractionListener{} public class InfiniteListPopulator{} public class InputAction{} public class InputActionListener{} public class InputManager{} public class LevelListener{} public class LevelMgr{}
public class Location{} public class LogicObj{} public class LogicSceneMgr{} public class Manipulation{} public class MyUIInput{} public class NGUIAtlas{} public class NumberDeltaItem{} public class OdinSerializeAttribute : System.Attribute{}
public interface ParamGetter{} public class Relation{} public class ResMgr{} public class SoundControl{} public class SwitchingStateParam{} public class ThirdPartyLoginMgr{} public class TweenAlpha{} public class TweenColor{} public class TweenPosition{} public class TweenScale{}
public class TweenableCamera{} public class TypewriterEffect{} public class UIAtlas{} public class UIDrawCall{} public class UIGrid{} public class UIInput{} public class UILabel{} public class UIPanel{} public class UIScrollView{} public class UISlider{} public class UISprite{} public class UITexture{} public class UIToggle{} public class UITooltip{} public class UIWidget{}
public class WWWFileMgr{} public class cityTileMap{} public class iTween{} public class iTweenPath{} public class RelationType{}
namespace MiniJSON { public class Json{} } namespace SimpleJSON { public class JSONNode{} }
namespace Sandbox { public class World{} public class DishLearned{} public class ExpressionType{} }
namespace UnityEngine.Networking { public class UnityWebRequest{} }
