/*
 * Runs a sparkle particle effect on a book. Enabling clears and restarts emission, and disabling
 * stops emission and schedules hiding the effect after a delay. One stored scheduler task ID lets
 * each enable, disable or destroy cancel a pending hide. SetFloorMarker must run before
 * AttachToBook.
 */
using UnityEngine;


public class BookMagicParticles : MonoBehaviour
{
	private GameObject floorMarker;

	private int schedulerTaskID;

	public BookMagicParticles()
	{
	}
	
	public void Awake()
	{
		this.GetComponent<Renderer>().material.shader = Shader.Find("Particles/Additive");
	}
	
	public void OnEnable()
	{
		Scheduler.Instance.CancelTask(this.schedulerTaskID);
		this.GetComponent<ParticleEmitter>().emit = true;
		this.GetComponent<ParticleEmitter>().enabled = true;
		this.GetComponent<Renderer>().enabled = true;
		// Clears particles left from an earlier fade-out so the effect starts fresh.
		this.GetComponent<ParticleEmitter>().ClearParticles();
	}
	
	public void OnDisable()
	{
		Scheduler.Instance.CancelTask(this.schedulerTaskID);
		this.GetComponent<ParticleEmitter>().emit = false;
		// With maxEnergy 2 the hide runs after 1.4 seconds. It hides the emitter and renderer only
		// if the component is still disabled.
		this.schedulerTaskID = Scheduler.Instance.AddTask(0.7f*this.GetComponent<ParticleEmitter>().maxEnergy, delegate()
		{
			this.GetComponent<ParticleEmitter>().enabled = this.enabled;
			this.GetComponent<Renderer>().enabled = this.enabled;
		});
	}
	
	public void OnDestroy()
	{
		Scheduler.Instance.CancelTask(this.schedulerTaskID);
	}
	
	public void SetFloorMarker(GameObject marker)
	{
		this.floorMarker = marker;
	}
	
	public void AttachToBook(ChapterBook book, string assetsVersion)
	{
		this.transform.parent = book.transform;
		Vector3 scale = this.transform.lossyScale;
		Vector3 size = PositionHelper.GetSize(book.gameObject);
		size.x *= 1.05f;
		// Dividing by lossyScale turns the world size into a local size. A book 2 wide at scale
		// 0.5 gives 2.1 / 0.5 = 4.2.
		Vector3 targetSize = new Vector3(size.x/scale.x, size.y/scale.y, 1f);
		PositionHelper.Resize(this.gameObject, targetSize, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.transform.localPosition = Vector3.zero;
		Vector3 position = this.transform.position;
		position.z = this.floorMarker.transform.position.z;
		this.transform.position = position;
	}
}
