/*
 * Checks Level1's traffic and NPCs: pedestrians pulling drivers out, the criminal's periodic
 * search, AI drivers braking and turning, spawners, distance-based removal, the VIP with its
 * defenders, and the waypoint editor tool. Each test loads the level as a returning player and
 * moves the player or NPCs to fixed positions. It then advances time with Seconds or Frames and
 * asserts on positions, AI states and counts of spawned objects found by name.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class TrafficTests : World
{
    static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>
    /// Needs the named object to exist and carry an AICharacter; otherwise the call throws.
    /// </summary>
    static AICharacter Ai(string name) { return Find(name).GetComponent<AICharacter>(); }

    static void Seconds(float s) { Engine.Run(s); }

    void LoadLevel()
    {
        ReturningPlayer();
        Load("Level1");
    }

    [Fact]
    public void PedestriansWalkSidewalks_CriminalActs_NpcPullsDriverOut()
    {
        LoadLevel();
        Vector3 start = Find("Walker1").transform.position;
        GameObject player = GameObject.FindWithTag("Player");
        GameObject car = Find("Car");
        // The player outlives Walker2's attack: its death would end the level and pause the game.
        CharLife life = player.GetComponent<CharLife>();
        life.MaxHealth = 10000;
        life.RestoreHealth();
        player.GetComponent<GTAThirdPersonCharacter>().SitInCar(car.transform, true);
        Frames(2);
        Assert.NotNull(player.GetComponent<GTAThirdPersonCharacter>().SitInCarController);
        // Walker2 is placed at (14,0,2) and told to pull the driver out. Within 6 s the seat has
        // no human driver, and Walker2 is attacking the player.
        Find("Walker2").transform.position = new Vector3(14, 0, 2);
        Ai("Walker2").GetOutFromCar(car.GetComponent<GTAVehicleAdapter>());
        Seconds(6);
        Assert.Null(car.GetComponentInChildren<CarSeatsSystem>().HumanDriver);
        Assert.Equal(AICharacterState.Attack, Ai("Walker2").CurrentState);
        Assert.Equal(player.transform, Ai("Walker2").AttackTarget);

        // Walker1 walks its sidewalk until the criminal's first search, at 10 s, may draw it away.
        Seconds(3);
        Vector3 walked = Find("Walker1").transform.position;
        Assert.True(Vector3.Distance(start, walked) > 1f);
        // Walker1 has moved more than one unit and is still between z 69 and 77.
        Assert.InRange(walked.z, 69f, 77f);

        // Every ten seconds the criminal looks for a free car or a pedestrian within 30 units to
        // attack; Walker1 keeps near it.
        GTAThirdPersonCharacter criminal = Find("Criminal").GetComponent<GTAThirdPersonCharacter>();
        bool acted = false;
        // For up to 900 frames, Walker1 is put three units right of the criminal each frame; the
        // loop stops once the criminal attacks or sits in a car.
        for (int i = 0; i < 900 && !acted; i++)
        {
            Find("Walker1").transform.position = criminal.transform.position + Vector3.right * 3;
            Frames(1);
            acted = Ai("Criminal").CurrentState == AICharacterState.Attack || criminal.SitInCarController != null;
        }
        Assert.True(acted);
    }

    [Fact]
    public void GetOutFromAnEmptyCar_GivesUpAndWalksOn()
    {
        LoadLevel();
        AICharacter walker = Ai("Walker1");
        // Sent to pull a driver from a car with nobody in it, the walker returns to Neutral and is
        // more than 8 units from the car after one second.
        walker.GetOutFromCar(Find("ParkedTrafficCar").GetComponent<GTAVehicleAdapter>());
        Seconds(1);
        Assert.Equal(AICharacterState.Neutral, walker.CurrentState);
        Assert.True(Vector3.Distance(walker.transform.position, Find("ParkedTrafficCar").transform.position) > 8f);
    }

    [Fact]
    public void NpcDrivesOnTheRightLane_BrakesForObstacle()
    {
        LoadLevel();
        Transform car = Find("TrafficCar").transform;
        GameObject player = GameObject.FindWithTag("Player");
        // With the player standing at (0,0,80), the traffic car stops short of it, between x -20
        // and -1 and z 78 to 82, nearly still. Once the player moves away, the car passes x 0
        // within 2 s.
        player.transform.position = new Vector3(0, 0, 80);
        Seconds(8);
        Assert.InRange(car.position.x, -20f, -1f);
        Assert.InRange(car.position.z, 78f, 82f);
        Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 1f);
        player.transform.position = Vector3.zero;
        Seconds(2);
        Assert.True(car.position.x > 0f);
    }

    [Fact]
    public void TrafficTurnsAtTheRoadsEnd_AndDrivesBackOnTheRoad()
    {
        LoadLevel();
        // A fight that the criminal may pick would call the driver in.
        Find("Criminal").SetActive(false);
        Transform car = Find("TrafficCar").transform;
        // Starting at (60,0,80), after 27 s the car has turned and come back below x 10, on z 83
        // to 90.
        car.position = new Vector3(60, 0, 80);
        Seconds(27);
        Assert.True(car.position.x < 10f);
        Assert.InRange(car.position.z, 83f, 90f);
    }

    [Fact]
    public void SpawnersFillOutOfSightPlaces_NotInBlockedArea_AndDropFarOnes()
    {
        LoadLevel();
        GameObject player = GameObject.FindWithTag("Player");
        Seconds(3);
        // At the start no parked car spawns in 3 s. At (40,0,0), one or two appear within 10 s
        // along with pedestrians, and at (0,0,-150) all of them are removed within 3 s.
        Assert.DoesNotContain(Object.FindObjectsOfType<StayCar>(), c => c.name == "Car(Clone)");
        player.transform.position = new Vector3(40, 0, 0);
        Seconds(10);
        StayCar[] parked = Object.FindObjectsOfType<StayCar>().Where(c => c.name == "Car(Clone)").ToArray();
        Assert.InRange(parked.Length, 1, 2);
        // Beside the road, so the traffic car drives past them.
        Assert.All(parked, c => Assert.True(c.transform.position.z < 76f || c.transform.position.z > 90f));
        Assert.True(Find("TrafficCar").transform.position.x > 45f);
        Assert.Contains(Object.FindObjectsOfType<AICharacter>(), c => c.name == "Pedestrian(Clone)");
        player.transform.position = new Vector3(0, 0, -150);
        Seconds(3);
        Assert.DoesNotContain(Object.FindObjectsOfType<StayCar>(), c => c.name == "Car(Clone)");
        Assert.DoesNotContain(Object.FindObjectsOfType<AICharacter>(), c => c.name == "Pedestrian(Clone)");
    }

    [Fact]
    public void JoggerWalksToItsTarget()
    {
        LoadLevel();
        Seconds(6);
        // Within 6 s the jogger ends less than one unit from JoggerGoal.
        Assert.True(Vector3.Distance(Find("Jogger").transform.position, Find("JoggerGoal").transform.position) < 1f);
    }

    [Fact]
    public void FarNpcIsRemovedByCameraDistance()
    {
        LoadLevel();
        // A pedestrian spawned at (0,0,60) is destroyed within 11 s; Unity's overloaded == makes a
        // destroyed object compare equal to null.
        GameObject npc = Object.Instantiate(Resources.Load<GameObject>("Traffic/Pedestrian"), new Vector3(0, 0, 60), Quaternion.identity);
        Seconds(11);
        Assert.True(npc == null);
    }

    [Fact]
    public void VipFleesThePlayer_DefendersAttack()
    {
        LoadLevel();
        GameObject player = GameObject.FindWithTag("Player");
        Transform vip = Find("VIP").transform;
        Vector3 start = vip.position;
        // Moving the player to (65,0,-45) makes the VIP move over 2 units in 3 s, and two
        // defenders appear targeting the player.
        player.transform.position = new Vector3(65, 0, -45);
        Seconds(3);
        // It runs straight away, or in a random direction when a defender stands in that way.
        Assert.True(Vector3.Distance(start, vip.position) > 2f);
        AICharacter[] defenders = Object.FindObjectsOfType<AICharacter>().Where(a => a.name == "Defender(Clone)").ToArray();
        Assert.Equal(2, defenders.Length);
        Assert.All(defenders, d => Assert.Equal(player.transform, d.AttackTarget));
    }

    [Fact]
    public void WaypointToolPlacesAndLinks_ThenClears()
    {
        LoadLevel();
        GameObject placer = Find("WaypointPlacer");
        // PlaceSpawnPoints creates two pedestrian marks, two car places and four waypoints, each
        // marked down or upper.
        placer.GetComponent<TrafficContextMenu>().Run("PlaceSpawnPoints");
        CarWayPoint[] waypoints = Object.FindObjectsOfType<CarWayPoint>();
        Assert.Equal(2, Object.FindObjectsOfType<Peshehod_mark>().Length);
        Assert.Equal(2, placer.transform.Find("CarPlaces").childCount);
        Assert.Equal(4, waypoints.Length);
        Assert.All(waypoints, w => Assert.True(w.mark == CarWayPoint.Mark.down || w.mark == CarWayPoint.Mark.upper));
        // The down waypoint with the lowest x has a single link, to a waypoint at larger x;
        // ClearWaypoints then removes all waypoints and marks.
        CarWayPoint east = waypoints.Where(w => w.mark == CarWayPoint.Mark.down).OrderBy(w => w.transform.position.x).First();
        Assert.Single(east.list_otm);
        Assert.True(east.list_otm[0].transform.position.x > east.transform.position.x);
        placer.GetComponent<TrafficContextMenu>().Run("ClearWaypoints");
        Assert.Empty(Object.FindObjectsOfType<CarWayPoint>());
        Assert.Empty(Object.FindObjectsOfType<Peshehod_mark>());
    }
}
