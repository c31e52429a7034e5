/*
 * Stores a recorded run and converts it to and from one flat binary layout. ToArray writes the
 * head, then for the body, front wheel and rear wheel in that order a count followed by each
 * sample's time, position and rotation. It ends with the action count and each action's time and
 * one-byte type. The path constructor reads that same layout back, field for field, after
 * HybridCompress.Decompress, so the two must change together. Compress can thin out repeated
 * samples before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PlayRecDataModel
{
	/// <summary>
	/// A recorded run: the head, the timed samples of the bike's body and wheels, and the rider's
	/// actions. ToArray gives the bytes that TransformRec compresses into the file; the path
	/// constructor reads such a file back.
	/// </summary>
	public class PlayRecData
	{
		public class Head
		{
			public int version;
			public short moto_id;
			public short rider_id;
			public short pet_id;
			public short pet_level;
			public int game_id;
			public int score;
			public float FinishTime;
			public float FinishPosition;
		}

		public struct RiderAction
		{
			public float time;
			public RiderActionType action;
		}

		public Head HeadInfo = new Head();
		public List<TransformInfo> MotoBody = new List<TransformInfo>();
		public List<TransformInfo> FrontWheel = new List<TransformInfo>();
		public List<TransformInfo> RearWheel = new List<TransformInfo>();
		public List<RiderAction> RiderActions = new List<RiderAction>();

		public PlayRecData()
		{
		}

		/// <summary>
		/// Reads a file written by TransformRec.SaveToFile; a file that is not a recording is logged
		/// and leaves the run empty.
		/// </summary>
		public PlayRecData(string path)
		{
			try {
				// A file too short for the layout below makes BinaryReader throw
				// EndOfStreamException, which the catch handles.
				using (BinaryReader reader = new BinaryReader(new MemoryStream(HybridCompress.Decompress(File.ReadAllBytes(path))))) {
					HeadInfo.version = reader.ReadInt32();
					HeadInfo.moto_id = reader.ReadInt16();
					HeadInfo.rider_id = reader.ReadInt16();
					HeadInfo.pet_id = reader.ReadInt16();
					HeadInfo.pet_level = reader.ReadInt16();
					HeadInfo.game_id = reader.ReadInt32();
					HeadInfo.score = reader.ReadInt32();
					HeadInfo.FinishTime = reader.ReadSingle();
					HeadInfo.FinishPosition = reader.ReadSingle();
					// The lists are read in the order ToArray writes them. Each sample is 32
					// bytes: a time, three position floats and four rotation floats.
					foreach (List<TransformInfo> list in new List<TransformInfo>[] { MotoBody, FrontWheel, RearWheel }) {
						int count = reader.ReadInt32();
						for (int i = 0; i < count; i++) {
							float time = reader.ReadSingle();
							Vector3S position = new Vector3S(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
							QuaternionS rotation = new QuaternionS(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
							list.Add(new TransformInfo(time, position, rotation));
						}
					}
					int actions = reader.ReadInt32();
					for (int i = 0; i < actions; i++) {
						// The cast to RiderActionType accepts any byte value, even one that names
						// no member.
						RecordAction(reader.ReadSingle(), (RiderActionType)reader.ReadByte());
					}
				}
			} catch (Exception ex) {
				Debug.LogError("Not a recording: " + path + " " + ex.Message);
				// Clear empties the sample and action lists so a half-read file leaves no partial
				// run, but the head fields already read keep their values.
				Clear();
			}
		}

		public void Clear()
		{
			MotoBody.Clear();
			FrontWheel.Clear();
			RearWheel.Clear();
			RiderActions.Clear();
		}

		public void RecordAction(float time, RiderActionType action)
		{
			RiderAction item;
			item.time = time;
			item.action = action;
			RiderActions.Add(item);
		}

		/// <summary>
		/// Drops each sample that lies between two equal to it: the replay interpolates between
		/// neighbours, so the pose it shows stays the same.
		/// </summary>
		public void Compress()
		{
			foreach (List<TransformInfo> list in new List<TransformInfo>[] { MotoBody, FrontWheel, RearWheel }) {
				// Runs backwards from the second-to-last index down to 1, so RemoveAt never shifts
				// entries still to be checked, and the first and last samples are always kept.
				// Example: poses A A A B. At i=2 the A lies between A and B and is kept; at i=1 it
				// lies between A and A and is removed, leaving A A B.
				for (int i = list.Count - 2; i > 0; i--) {
					if (list[i].SamePose(list[i - 1]) && list[i].SamePose(list[i + 1])) {
						list.RemoveAt(i);
					}
				}
			}
		}

		public byte[] ToArray()
		{
			// MemoryStream.ToArray still works after the using block has closed the stream.
			MemoryStream stream = new MemoryStream();
			using (BinaryWriter writer = new BinaryWriter(stream)) {
				// With int 4 bytes, short 2 and float 4, the head is 28 bytes.
				writer.Write(HeadInfo.version);
				writer.Write(HeadInfo.moto_id);
				writer.Write(HeadInfo.rider_id);
				writer.Write(HeadInfo.pet_id);
				writer.Write(HeadInfo.pet_level);
				writer.Write(HeadInfo.game_id);
				writer.Write(HeadInfo.score);
				writer.Write(HeadInfo.FinishTime);
				writer.Write(HeadInfo.FinishPosition);
				foreach (List<TransformInfo> list in new List<TransformInfo>[] { MotoBody, FrontWheel, RearWheel }) {
					writer.Write(list.Count);
					foreach (TransformInfo info in list) {
						writer.Write(info.time);
						writer.Write(info.localPosition.x);
						writer.Write(info.localPosition.y);
						writer.Write(info.localPosition.z);
						writer.Write(info.localRotation.x);
						writer.Write(info.localRotation.y);
						writer.Write(info.localRotation.z);
						writer.Write(info.localRotation.w);
					}
				}
				writer.Write(RiderActions.Count);
				foreach (RiderAction item in RiderActions) {
					writer.Write(item.time);
					writer.Write((byte)item.action);
				}
			}
			return stream.ToArray();
		}
	}

	/// <summary>One sample of a transform at a time of the race clock.</summary>
	public class TransformInfo
	{
		public float time;
		public Vector3S localPosition;
		public QuaternionS localRotation;

		public TransformInfo(float time, Vector3S localPosition, QuaternionS localRotation)
		{
			this.time = time;
			this.localPosition = localPosition;
			this.localRotation = localRotation;
		}

		public bool SamePose(TransformInfo other)
		{
			// Unity's == for Vector3 and Quaternion compares within a small tolerance, so nearly
			// equal samples count as the same pose; time is not compared.
			return localPosition.ToVector3() == other.localPosition.ToVector3() && localRotation.ToQuaternion() == other.localRotation.ToQuaternion();
		}
	}

	public struct Vector3S
	{
		public float x;
		public float y;
		public float z;

		public Vector3S(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3S(Vector3 v) : this(v.x, v.y, v.z)
		{
		}

		public Vector3 ToVector3()
		{
			return new Vector3(x, y, z);
		}
	}

	public struct QuaternionS
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public QuaternionS(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public QuaternionS(Quaternion q) : this(q.x, q.y, q.z, q.w)
		{
		}

		public Quaternion ToQuaternion()
		{
			return new Quaternion(x, y, z, w);
		}
	}
}
