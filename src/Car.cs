/*
 * Drives one traffic bot car along a waypoint graph using a NavMeshAgent. Start tunes the agent by
 * BotType, and Update runs two checks every 0.32 seconds. CheckIfTooFar removes the car and asks
 * Traffic for a replacement once it is far from the camera. next_wp picks a random next waypoint
 * when the agent nears the current one and sets the speed for the car's type. OnTriggerEnter
 * lowers health on hits.
 */
using System;
using UnityEngine;

public class Car : MonoBehaviour
{
	public enum BotType
	{
		Civil,
		Criminal,
		Police,
	}
	/// <summary>
	/// Waypoint the agent is heading to; it must carry a WP component, because next_wp reads its
	/// next_wps list.
	/// </summary>
	public Transform current_wp;
	/// <summary>
	/// Read by next_wp: a Civil car in a brake zone is slowed to 4 instead of 8.
	/// </summary>
	public bool inBrakeZone;
	private Transform tr;

	public BotType botType;
	public UnityEngine.NavMeshAgent agent;
	public int i;
	public float speedRotation;
	public GameObject car;

	public Vector3 target;
	public Vector3 target2;

	public int health;

	
	private float distance;
	public float meleeRange = 3f;
	public float rotationSpeed = 10f;
	private Vector3 direction;
	public float speedMove = 0.1f;
	
	
	public bool cop;
	public AudioSource migalka_sound;
	public GameObject migalka_red;
	public GameObject migalka_blue;
	private int migalka_t;
	private bool oneshot=false;
	public GameObject prefab;

	private float lifeDistance = 40f;
	public bool spawncop = false;
	public float tt = 0f;
	
	// [0] - CivilCar
	// [1] - CriminalCar
	// [2] - PoliceCar
	private float[] RDLs = new float[]{4f, 8f, 6f};

	/// <summary>
	/// Set once in Start from RDLs by BotType; e.g. a Criminal car moves on to its next waypoint
	/// once the agent is within 8 units of the current one.
	/// </summary>
	private float RemainingDistanceLimit;

	/// <summary>
	/// Accumulates frame time; Update resets it to zero after each 0.32-second tick.
	/// </summary>
	private float ChaseTimer;

	void Start()
	{
		if (current_wp == null)
		{
			// With no waypoint assigned, the first WP found in the scene is used.
			current_wp = FindObjectOfType<WP>().transform;
		}

		agent = GetComponent<UnityEngine.NavMeshAgent>();
		agent.enabled = false;
		agent.enabled = true;
		agent.updateRotation = true;
		tr = this.transform;

		// A zero area mask lets the agent walk no NavMesh area at all, so the car is destroyed.
		if(agent.areaMask==0)
		{
			Destroy(this.gameObject);
		}

		// Police speed 14 set here lasts only until the first tick, when next_wp sets Police cars
		// to 9.
		if (botType == BotType.Civil)
		{
			RemainingDistanceLimit = RDLs[0];
			agent.acceleration = 40f;
		} 
		else if(botType == BotType.Criminal)
		{
			RemainingDistanceLimit = RDLs[1];

			agent.acceleration = 80f;
			agent.angularSpeed = 200;
			agent.speed = 20;
		}
		else if(botType == BotType.Police)
		{
			RemainingDistanceLimit = RDLs[2];
			agent.acceleration = 100f;
			agent.angularSpeed = 180;
			agent.speed = 14;
		}
	}

	void OnTriggerEnter(Collider other)
	{

		if (other.name == "collider")
		{
			// Hits from an object named "collider" cost 3 health and hits from any object tagged
			// "car" cost 60.
			health-=3;
		}
		if (other.tag == "car")
		{
			health-=60;
			// Takes the other car's Rigidbody velocity away from the agent's velocity.
			agent.velocity -=  other.transform.GetComponent<Rigidbody>().velocity;
		}
	}

	/// <summary>
	/// Finds the WP-tagged object nearest this car, starting from a limit of 9990 units, and sends
	/// the agent there; if none is closer, current_wp is kept.
	/// </summary>
	private void CloserWP()
	{
		GameObject[] gos;
		gos = GameObject.FindGameObjectsWithTag("WP");
		float t = 9990;


		for (int i = 0; i < gos.Length; i++)
			if (Vector3.Distance(gos[i].transform.position,this.gameObject.transform.position) < t)
			{ 
				t = Vector3.Distance(gos[i].transform.position,this.gameObject.transform.position);
				current_wp = gos[i].transform;
			}

		agent.SetDestination (current_wp.position);
	}
	
	private bool IsInMeleeRangeOf(Transform target)
	{
		float distance = Vector3.Distance(transform.position, target.position);
		return distance < meleeRange;
	}

	private void MoveTowards(Transform target)
	{
		agent.SetDestination(target.position);
	}

	private void RotateTowards(Transform target)
	{
		Vector3 direction = (target.position - transform.position).normalized;
		Quaternion targetRotation = Quaternion.LookRotation(direction);
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
	}
	
	void FixedUpdate()
	{
		
		// Counts physics steps; it is not read anywhere in this class.
		migalka_t++;
	}

	private void next_wp()
	{
		if (botType != BotType.Police)
		{

			// Moves on only when the agent is active, close enough to the current waypoint and
			// that waypoint has successors, so a dead-end waypoint keeps the car where it is.
			if (agent.isActiveAndEnabled && agent.remainingDistance < RemainingDistanceLimit && current_wp.GetComponent<WP>().next_wps.Count > 0)
			{
				int n = UnityEngine.Random.Range(0, current_wp.GetComponent<WP>().next_wps.Count);

				current_wp = current_wp.GetComponent<WP>().next_wps[n].transform;
				agent.SetDestination(current_wp.position);
			}
			// Criminal cars keep the speed 20 set in Start.
			if (botType != BotType.Criminal)
			{
				if (inBrakeZone)
				{
					agent.speed = 4;
				}
				else
				{
					agent.speed = 8;
				}
			}
		}
		else
		{
			agent.speed = 9;
		}
	}
	Transform Player
	{
		get { return Traffic.instance.CamTrans; }
	}
	private void CheckIfTooFar()
	{
		// Compares squared distance on the XZ plane against 2500 * 20 = 50000, so the car is
		// replaced once it is more than about 223.6 units from the camera.
		if (new Vector2(transform.position.x - Player.position.x, transform.position.z - Player.position.z).sqrMagnitude > 2500 * 20)
		{
			Traffic.instance.SpawnRandomNPC();
			Destroy(gameObject);
		}
	}
	void Update()
	{
		ChaseTimer += Time.deltaTime;
		// direction is never assigned in this class, so this stays at the length of a zero vector.
		distance = direction.magnitude;
		if (ChaseTimer > 0.32f)
		{
			CheckIfTooFar();
			next_wp();
			ChaseTimer = 0f;
		}
	}
}
