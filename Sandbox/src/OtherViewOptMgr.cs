/*
 * Turns touch input into camera moves for this view. A one-finger drag pans across the terrain,
 * and a two-finger drag zooms by finger distance and rotates by the signed angle between
 * successive finger vectors. The constructor registers the listener, and Release must unregister
 * it. A zero vector means no gesture is in progress, both for the drag positions and for the
 * rotation, and the lift and end events (ids 4 and 13) reset them.
 */
using UnityEngine;

internal class OtherViewOptMgr : OperationMgr
{
	public OtherViewOptMgr()
	{
		listener = new InputActionListener();
		listener.active = true;
		listener.callBack = CaptureInputAction;
		listener.prior = InputActionPrior.INPUT_OP;
		App.InputMgr.ActionMgr.RegisterListener(listener);
	}

	private Vector2 CurrentClickPos { get; set; } = Vector2.zero;

	private Vector2 OldClickPos { get; set; } = Vector2.zero;

	private Vector2 camMoveSpeed { get; set; } = Vector2.zero;

	private Vector2 CurrentRotate { get; set; } = Vector2.zero;

	private Vector2 OldRotate { get; set; } = Vector2.zero;

	protected override void CaptureInputAction(InputAction inputAction)
	{
		switch (inputAction.id)
		{
			
			case 1:
				// A tap resets the zoom baseline and the rotation before selecting.
				NormalCamAI normalCamAI = (App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI);
				normalCamAI.PrepareLookScale();
				CurrentRotate = Vector2.zero;
				ExecuteSelect();
				break;
			case 3:
				var drag = inputAction as IA_OnePointDrag;
				if (OldClickPos == Vector2.zero)
				{
					
					// Storing the same point in both makes the ExecuteMoveCam below move by zero.
					OldClickPos = CurrentClickPos = drag.pos;    //第一次操作一定不能移动  会有一个bug
				}
				else
				{
					OldClickPos = CurrentClickPos;
					CurrentClickPos = drag.pos;
				}

				ExecuteMoveCam();
				break;
			case 4:

				// Keeps the last per-event drag step before the positions are cleared.
				camMoveSpeed = CurrentClickPos - OldClickPos;
				OldClickPos = CurrentClickPos = Vector2.zero;
				normalCamAI = (App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI);
				normalCamAI.PrepareLookScale();
				OldRotate = CurrentRotate = Vector2.zero;
				break;
			case 6:
			case 7:
			case 8:
			case 9:
			case 11:
				break;
			case 12:
				{
					var t = (App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI);
					IA_TwoPointDrag twoPointDrag = inputAction as IA_TwoPointDrag;
					float dis = Vector2.Distance(twoPointDrag.pos0, twoPointDrag.pos1);
					t.CamLookScale(dis);                    //镜头缩放
															//左右旋转镜头
					if (CurrentRotate == Vector2.zero)
					{
						CurrentRotate = twoPointDrag.pos1 - twoPointDrag.pos0;
					}
					else
					{
						OldRotate = CurrentRotate;
						CurrentRotate = twoPointDrag.pos1 - twoPointDrag.pos0;
						// Vector2.Angle is unsigned (0 to 180), so the z of the cross product
						// gives the direction. Example: (1,0) to (0,1) gives 90 with cross z 1, so
						// RotateCam(90).
						float angle = Vector2.Angle(OldRotate, CurrentRotate);
						var cross = Vector3.Cross(new Vector3(OldRotate.x, OldRotate.y, 0),
							new Vector3(CurrentRotate.x, CurrentRotate.y, 0));
						if (cross.z > 0)
						{
							t.RotateCam(angle);
						}
						else
						{
							t.RotateCam(-angle);
						}
					}
				}
				break;
			case 13:
				normalCamAI = (App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI);
				normalCamAI.PrepareLookScale();
				OldClickPos = CurrentClickPos = Vector2.zero;
				OldRotate = CurrentRotate = Vector2.zero;
				break;
		}
	}

	private void ExecuteMoveCam()
	{
		// The same terrain-projected pan as the build mode: the camera moves by old minus new on
		// x/z.
		Vector3 oldpos = App.Game.LogicSceneMgr.GetTerrainInsect(OldClickPos);
		Vector3 newpos = App.Game.LogicSceneMgr.GetTerrainInsect(CurrentClickPos);
		Vector2 v2 = new Vector2(oldpos.x - newpos.x, oldpos.z - newpos.z);
		NormalCamAI normalCamAI = (App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI);
		normalCamAI.CamMove(v2);
	}

	private void ExecuteSelect()
	{
	}

	public override void Release()
	{
		App.InputMgr.ActionMgr.UnRegisterListener(listener);
	}
}
