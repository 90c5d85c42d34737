/*
 * Runs lists of transforms on GameObjects, on its own GameObject's Update. The transforms of one
 * list run one after another; separate lists run side by side, also on the same object. Each list
 * gets an id for Cancel, may have an owner for CancelTransformsFromOwner, may wait a delay before
 * it starts, and reports its stages to an optional TransformExecutionDelegate. Lists added between
 * StartGroup and FinishGroup form a group whose callback runs once all of them have finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ST
{
	public class TransformManager : MonoBehaviour
	{
		private class TransformList
		{
			public int Id;
			public GameObject Obj;
			public GameObject Owner;
			public TransformExecutionDelegate Callback;
			public ITransform[] Transforms;
			/// <summary>Index of the running transform; -1 before the list has started.</summary>
			public int Current = -1;
			public float Delay;
			public Group Group;
		}

		private class Group
		{
			public int Running;
			public bool Closed;
			public ActionDelegate OnFinish;
		}

		private static TransformManager instance;

		/// <summary>
		/// The manager, created on its own GameObject ("TransformManager") on first use.
		/// </summary>
		public static TransformManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("TransformManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<TransformManager>();
				}
				return instance;
			}
		}

		private readonly List<TransformList> lists = new List<TransformList>();
		private int lastId = 0;
		private Group openGroup;

		public int AddTransform(GameObject obj, params ITransform[] transforms)
		{
			return Add(obj, 0f, null, null, transforms);
		}

		public int AddTransform(GameObject obj, GameObject owner, params ITransform[] transforms)
		{
			return Add(obj, 0f, null, owner, transforms);
		}

		public int AddTransform(GameObject obj, TransformExecutionDelegate callback, params ITransform[] transforms)
		{
			return Add(obj, 0f, callback, null, transforms);
		}

		public int AddTransform(GameObject obj, TransformExecutionDelegate callback, GameObject owner, params ITransform[] transforms)
		{
			return Add(obj, 0f, callback, owner, transforms);
		}

		/// <summary>
		/// Runs transforms one after another on obj, starting delay seconds from now; callback (may
		/// be null) hears each stage; CancelTransformsFromOwner(owner) stops it. Returns the list's id.
		/// </summary>
		public int AddTransform(GameObject obj, float delay, TransformExecutionDelegate callback, GameObject owner, params ITransform[] transforms)
		{
			return Add(obj, delay, callback, owner, transforms);
		}

		/// <summary>
		/// Stops the list with this id where it is and reports OnTransformCancel; unknown or ended
		/// ids are ignored. A group holding the list never finishes.
		/// </summary>
		public void Cancel(int id)
		{
			CancelLists(lists.Where(l => l.Id == id).ToList());
		}

		/// <summary>Cancels every list added with this owner.</summary>
		public void CancelTransformsFromOwner(GameObject owner)
		{
			CancelLists(lists.Where(l => l.Owner != null && l.Owner == owner).ToList());
		}

		/// <summary>Lists added from now until FinishGroup belong to one group.</summary>
		public void StartGroup()
		{
			openGroup = new Group();
		}

		/// <summary>
		/// Closes the group: onFinish runs once every list added since StartGroup has finished (at
		/// once if none was added).
		/// </summary>
		public void FinishGroup(ActionDelegate onFinish)
		{
			Group group = openGroup;
			openGroup = null;
			group.OnFinish = onFinish;
			group.Closed = true;
			CheckGroup(group);
		}

		/// <summary>
		/// Advances every list by this frame's time. Lists added meanwhile start next frame; a list
		/// whose object was destroyed is dropped.
		/// </summary>
		public void Update()
		{
			float dt = Time.deltaTime;
			foreach (TransformList list in lists.ToList())
			{
				if (!lists.Contains(list))
				{
					continue;
				}
				if (list.Obj == null)
				{
					lists.Remove(list);
					continue;
				}
				if (list.Delay > 0f)
				{
					list.Delay -= dt;
					if (list.Delay > 1e-4f)
					{
						continue;
					}
				}
				Step(list, dt);
			}
		}

		private int Add(GameObject obj, float delay, TransformExecutionDelegate callback, GameObject owner, ITransform[] transforms)
		{
			TransformList list = new TransformList
			{
				Id = ++lastId,
				Obj = obj,
				Owner = owner,
				Callback = callback,
				Transforms = transforms,
				Delay = delay,
				Group = openGroup
			};
			if (openGroup != null)
			{
				openGroup.Running++;
			}
			lists.Add(list);
			return list.Id;
		}

		private void Step(TransformList list, float dt)
		{
			if (list.Current < 0)
			{
				Raise(list, list.Transforms[0], TransformEventType.OnListBegin);
				if (!Begin(list, 0))
				{
					return;
				}
			}
			ITransform transform = list.Transforms[list.Current];
			if (!transform.Transform(list.Obj, dt))
			{
				return;
			}
			Raise(list, transform, TransformEventType.OnTransformEnd);
			if (!lists.Contains(list))
			{
				return;
			}
			if (list.Current + 1 < list.Transforms.Length)
			{
				Begin(list, list.Current + 1);
				return;
			}
			lists.Remove(list);
			Raise(list, transform, TransformEventType.OnListFinished);
			if (list.Group != null)
			{
				list.Group.Running--;
				CheckGroup(list.Group);
			}
		}

		/// <summary>
		/// Makes transform i the running one: OnTransformBegin, then the transform reads its start
		/// values. False if the callback cancelled the list.
		/// </summary>
		private bool Begin(TransformList list, int i)
		{
			list.Current = i;
			Raise(list, list.Transforms[i], TransformEventType.OnTransformBegin);
			if (!lists.Contains(list))
			{
				return false;
			}
			list.Transforms[i].Activate(list.Obj);
			return true;
		}

		private void CancelLists(List<TransformList> cancelled)
		{
			foreach (TransformList list in cancelled)
			{
				if (lists.Remove(list))
				{
					Raise(list, list.Transforms[Mathf.Max(list.Current, 0)], TransformEventType.OnTransformCancel);
				}
			}
		}

		private static void CheckGroup(Group group)
		{
			if (group.Closed && group.Running == 0 && group.OnFinish != null)
			{
				ActionDelegate onFinish = group.OnFinish;
				group.OnFinish = null;
				onFinish();
			}
		}

		private static void Raise(TransformList list, ITransform transform, TransformEventType type)
		{
			if (list.Callback != null)
			{
				list.Callback(list.Id, list.Obj, transform, type);
			}
		}
	}
}
