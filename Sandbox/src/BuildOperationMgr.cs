/*
 * Turns touch input into camera control while building. The constructor registers a listener whose
 * callback is CaptureInputAction, and Release unregisters it, so each instance needs a matching
 * Release. The callback drops all input while the camera is changing view, is outside the Head and
 * Pause surround states, or has PinchBackFlag cleared; in Pause only id 1 gets through. Drags only
 * track positions, while the tap, release and pinch branches act only when bTracePlayerMode is
 * false.
 */
using UnityEngine;

public class BuildOperationMgr : OperationMgr
{
	float lastPlacingSoundPlayTime;
	const float PlacingSoundMinDuration = 0.1f;

	bool allGroundsShowing;
	float currentRotation;
	LogicObj curSelectedObj;

	float oldRotation;

	public BuildOperationMgr()
	{
		// The cast throws unless the active game state is a BuildState, so this must be
		// constructed while building.
		BuildState state = (BuildState)App.Game.GameStateMgr.ActiveState;

		listener = new InputActionListener();
		listener.active = true;
		listener.callBack = CaptureInputAction;
		listener.prior = InputActionPrior.INPUT_OP;
		App.InputMgr.ActionMgr.RegisterListener(listener);
	}

	bool BeginMoveBuilding = true;

	internal LogicObj CurSelectedObj
	{
		get { return curSelectedObj; }
	}

	LogicObj PressSelectObj { get; set; }

	Vector2 CurrentClickPos { get; set; }

	Vector2 OldClickPos { get; set; }

	/// <summary>
	/// While true, ids 1, 5, 12 and 13 leave the camera and the selection untouched.
	/// </summary>
	bool bTracePlayerMode = true;

	/// <summary>
	/// Smallest horizontal move since the drag start, in drag-position units, that SwitchPage
	/// treats as a page swipe.
	/// </summary>
	float fThresholdToSlidePage = 20.0f;

	float dragStartClickPosX;

	float dragStartClickPosY;

	/// <summary>
	/// True between drags; the next drag sample after a stored first point records the drag start,
	/// and id 4 sets it back to true.
	/// </summary>
	bool bDragFinished = true;

	protected override void CaptureInputAction(InputAction inputAction)
	{
		// The camera AI must be a NormalCamAI: `as` yields null otherwise, and the next line would
		// throw.
		NormalCamAI normalCamAI = App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI;
		if (normalCamAI.ChangeViewBegin)
			return;

		if (normalCamAI.CameraSurroundState != NormalCamAI.SurroundState.Head &&
			normalCamAI.CameraSurroundState != NormalCamAI.SurroundState.Pause)
			return;

		if (!normalCamAI.PinchBackFlag)
			return;

		// In the Pause surround state only single taps are handled.
		if (normalCamAI.CameraSurroundState == NormalCamAI.SurroundState.Pause)
		{
			if (inputAction.id != 1)
			{
				return;
			}
		}

		switch (inputAction.id)
		{
			case 1:
				if (!bTracePlayerMode)
				{
					// Clearing rotation and positions makes the next pinch or drag start from a
					// fresh baseline.
					currentRotation = oldRotation = 0;
					OldClickPos = CurrentClickPos = Vector2.zero;
					normalCamAI.PrepareLookScale(); // 和其他镜头模式保存一致
					Vector2 click = (inputAction as IA_OnePointClick).pos;
					// Handlers are tried in order and stop at the first that returns true; only a
					// tap that none of them claims goes to SelectArena.
					if (ClickMonster(click) || SelectBuilding(click) || SelectTerrain(click))
					{
					}
					else
					{
						SelectArena(click);
					}
				}

				break;
			case 3:

				IA_OnePointDrag drag = inputAction as IA_OnePointDrag;
				// A zero position means no drag is in progress, so the first sample only stores
				// the point.
				if (OldClickPos == Vector2.zero)
					OldClickPos = CurrentClickPos = drag.pos;
				else
				{
					if (bDragFinished)
					{
						bDragFinished = false;
						dragStartClickPosX = drag.pos.x;
						dragStartClickPosY = drag.pos.y;
					}

					CurrentClickPos = drag.pos;
					OldClickPos = CurrentClickPos;
				}

				break;
			case 4:
				bDragFinished = true;
				break;
			case 5:

				if (!bTracePlayerMode)
				{
					currentRotation = oldRotation = 0f;
					OldClickPos = CurrentClickPos = Vector2.zero;
					normalCamAI.PrepareLookScale();
				}
				break;
			case 6:
			case 7:
			case 8:
			case 9:
			case 11:
				break;
			case 10:
				OldClickPos = CurrentClickPos = Vector2.zero;
				break;
			case 12:
				if (!bTracePlayerMode)
				{
					OldClickPos = CurrentClickPos = Vector2.zero;

					IA_TwoPointDrag twoPointDrag = inputAction as IA_TwoPointDrag;
					float dis = Vector2.Distance(twoPointDrag.pos0, twoPointDrag.pos1);
					normalCamAI.CamLookScale(dis);

					// Both angles at zero mark the start of a pinch, so the first sample only
					// stores the baseline angle.
					if (currentRotation == 0 && oldRotation == 0)
					{
						var direction = twoPointDrag.pos1 - twoPointDrag.pos0;
						currentRotation = Mathf.Atan2(direction.y, direction.x);
					}
					else
					{
						var direction = twoPointDrag.pos1 - twoPointDrag.pos0;
						oldRotation = currentRotation;
						currentRotation = Mathf.Atan2(direction.y, direction.x);
						// Example: going from 170° to -170° gives -340, which wraps to 20. A
						// difference of 100 folds to -80, so a jump near 180, as when the two
						// points swap roles, becomes a small turn.
						float rotate = (currentRotation - oldRotation) * Mathf.Rad2Deg;
						if (rotate > 180)
							rotate -= 360;
						else if (rotate < -180)
							rotate += 360;

						if (rotate > 90)
							rotate -= 180;
						else if (rotate < -90)
							rotate += 180;
						normalCamAI.RotateCam(rotate);
					}
				}
				break;
			case 13:

				if (!bTracePlayerMode)
				{
					normalCamAI.PrepareLookScale();
					OldClickPos = CurrentClickPos = Vector2.zero;
					currentRotation = oldRotation = 0f;
				}
				break;
			case 2:
			case 14:
			default:
				break;
		}

	}

	public override void Release()
	{
		App.InputMgr.ActionMgr.UnRegisterListener(listener);
	}

	#region Private

	/// <summary>
	/// Slides the main UI page when the horizontal move since the drag start passes the threshold.
	/// Example: start x 100 and current x 70 give -30, which is past 20, so it slides left. The
	/// start is then reset to the current point whether or not a slide happened.
	/// </summary>
	void SwitchPage()
	{
		MainUIFrame currentFrame = App.Game.GUIFrameMgr.GetFrame(GUIFrameID.MainUIFrame) as MainUIFrame;
		if (currentFrame == null || currentFrame.IsActive == false)
			return;

		float tempDiffX = CurrentClickPos.x - dragStartClickPosX;
		if (Mathf.Abs(tempDiffX) > fThresholdToSlidePage)
		{
			if (tempDiffX < 0)
			{
				currentFrame.SlideToLeftPage();
			}
			else
			{
				currentFrame.SlideToRightPage();
			}
		}

		dragStartClickPosX = CurrentClickPos.x;
		dragStartClickPosY = CurrentClickPos.y;
	}

	bool ClickMonster(Vector2 click)
	{

		return false;
	}

	void ExecuteMoveBuilding()
	{
	}

	void ExecuteMoveCam()
	{
		// Projects both screen points onto the terrain and moves the camera by old minus new on
		// the x/z plane, so the ground follows the finger.
		Vector3 oldpos = App.Game.LogicSceneMgr.GetTerrainInsect(OldClickPos);
		Vector3 newpos = App.Game.LogicSceneMgr.GetTerrainInsect(CurrentClickPos);
		Vector2 v2 = new Vector2(oldpos.x - newpos.x, oldpos.z - newpos.z);
		NormalCamAI normalCamAI = (App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI);
		normalCamAI.CamMove(v2);
	}

	// 点击空白场地
	bool SelectArena(Vector2 click)
	{
		return false;
	}

	public bool SelectBuilding(LogicObj selectObj)
	{
		return true;
	}


	bool SelectBuilding(Vector2 click)
	{
		return false;
	}

	bool SelectTerrain(Vector2 click)
	{
		return false;
	}

	#endregion
}
