/*
 * Records a motorcycle run as timestamped local transforms of its body and two wheels, plus rider
 * actions, then keeps the best run per game and writes it to a compressed file. StartRecord must
 * be called first to bind the transforms and open a new PlayRecData with header data. FixedUpdate
 * then samples on the PlayTime clock, and StopRecord or OnDisable closes the run. A static
 * lastRecData keeps the farthest run of the current game across instances, and SaveToFile may
 * write it in place of the latest run.
 */
using UnityEngine;
using System;
using System.IO;
using PlayRecDataModel;

public class TransformRec : MonoBehaviour
{
	[Range(8, 20)]
	const int fps = 20;
	const int version = 2;

	void Awake()
	{
		// 20 fps gives one sample every 0.05 s.
		interval = 1f / fps;
		playRecData.HeadInfo.version = version;
	}

	private Transform MotoBody;
	private Transform FrontWheel;
	private Transform RearWheel;
	private float interval;
	/// <summary>
	/// Starts at -1 so the first eligible tick records at once.
	/// </summary>
	private float nextRecTime = -1;
	private bool isRecording = false;
	private PlayRecData playRecData = new PlayRecData();

	private void OnDisable()
	{
		// Disabling the object mid-run closes the recording with score 0.
		StopRecord(0);
	}

	private void FixedUpdate()
	{
		if (isRecording && Time.timeSinceLevelLoad > 2) {  // 游戏开始2秒后再开始录像
			float time = (float)PlayTime.ts.TotalSeconds;
			if (time >= nextRecTime)
			{
				// The next time is counted from the tick that recorded, so gaps are at least
				// interval and may be longer. Example: a sample at 3.00 schedules 3.05; if the
				// first tick after that comes at 3.06, the next sample is due at 3.11.
				nextRecTime = time + interval;		// 预定下次记录时间
				RecordFrame(time);					// 执行记录
			}
		}
	}

	private void RecordFrame(float time)
	{
		// body transform
		{
			TransformInfo tinfo = new TransformInfo(time, new Vector3S(MotoBody.localPosition), new QuaternionS(MotoBody.localRotation));
			playRecData.MotoBody.Add(tinfo);
		}

		// frontWheel transform
		{
			TransformInfo tinfo = new TransformInfo(time, new Vector3S(FrontWheel.localPosition), new QuaternionS(FrontWheel.localRotation));
			playRecData.FrontWheel.Add(tinfo);
		}

		// rearWheel transform
		{
			TransformInfo tinfo = new TransformInfo(time, new Vector3S(RearWheel.localPosition), new QuaternionS(RearWheel.localRotation));
			playRecData.RearWheel.Add(tinfo);
		}
	}

	public void RecordAction(RiderActionType action) {
		if (isRecording) {
			// Actions are not held back by the 2 s delay, so they can be stamped before the first
			// transform sample.
			playRecData.RecordAction((float)PlayTime.ts.TotalSeconds, action);
		}
	}

	public void StartRecord(int moto_id, int rider_id, int pet_id, int pet_level, int game_id = 0)
	{
		if (!isRecording)
		{
			Motorcycle_Controller moto_ctrl = transform.GetComponent<Motorcycle_Controller>();
			MotoBody = moto_ctrl.body.transform;
			FrontWheel = moto_ctrl.frontWheel;
			RearWheel = moto_ctrl.rearWheel;
			// A new PlayRecData is started, so a run kept in lastRecData is not cleared with it.
			playRecData = new PlayRecData();
			playRecData.HeadInfo.version = version;
			// Ids are narrowed to short for the header, while game_id stays an int.
			playRecData.HeadInfo.moto_id = (short)moto_id;
			playRecData.HeadInfo.rider_id = (short)rider_id;
			playRecData.HeadInfo.pet_id = (short)pet_id;
			playRecData.HeadInfo.pet_level = (short)pet_level;
			playRecData.HeadInfo.game_id = game_id;
			isRecording = true;
			Debug.Log("Start record " + transform.name);
		}
	}

	private static PlayRecData lastRecData = null;

	public void StopRecord(int score)
	{
		if (isRecording) {
			isRecording = false;
			playRecData.HeadInfo.score = score;
			playRecData.HeadInfo.FinishTime = (float)PlayTime.ts.TotalSeconds;
			float position = 0;
			// With no sample the finish position stays 0.
			if (playRecData.MotoBody.Count > 0) {
				// The finish position is the z of the body's last recorded local position.
				position = playRecData.MotoBody[playRecData.MotoBody.Count - 1].localPosition.z;
			}
			playRecData.HeadInfo.FinishPosition = position;

			if (playRecData.HeadInfo.game_id > 0) {
				// Runs with game_id 0 are never kept. A run replaces the kept one when it belongs
				// to another game or ended farther along z; for example, 120 replaces a kept 95.
				if (lastRecData == null || lastRecData.HeadInfo.game_id != playRecData.HeadInfo.game_id || position > lastRecData.HeadInfo.FinishPosition ) {
					lastRecData = playRecData;
				}
			}

			Debug.Log("Stop record.");
		}
	}

	public int SaveToFile(string fileName)
	{
		if (isRecording)
			StopRecord(0);

		PlayRecData recData = playRecData;
		if (playRecData.HeadInfo.game_id > 0) {
			// The kept run is written only if it is from the same game and strictly farther; on a
			// tie the latest run wins.
			if (lastRecData != null && lastRecData.HeadInfo.game_id == playRecData.HeadInfo.game_id && lastRecData.HeadInfo.FinishPosition > playRecData.HeadInfo.FinishPosition) {
				recData = lastRecData;
			}
		}

		// The data model is compressed first, then its serialized bytes go through HybridCompress;
		// the return value is the size of the written file in bytes.
		recData.Compress();
		byte[] data = HybridCompress.Compress(recData.ToArray());
		
		string path = MultiPlayersGame.GetFilePath(fileName);
		File.WriteAllBytes(path, data);

		return data.Length;
	}
}
