/*
 * Builds a random map of rectangular rooms when the scene starts and places both players. Start
 * creates a room at the origin, then attaches new rooms beside randomly chosen existing ones;
 * CreateRoom spawns each room's corners and walls and records it in roomMap. Start then puts the
 * two players in the pair of rooms farthest apart and marks those rooms safe. Finally it fills the
 * gap in the middle of each side with walls or a door, based on the neighbour flags, and scatters
 * actors over every room that is not safe.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One generated room, keyed in roomMap by its centre; the hasRoom flags decide whether each side's
/// middle gap gets a door or walls, and isSafe stops actors from spawning in it.
/// </summary>
public class Room
{
    public int x;
    public int y;

    public bool hasRoomNorth;
    public bool hasRoomSouth;
    public bool hasRoomEast;
    public bool hasRoomWest;

    public bool isSafe;

    public GameObject RoomObject;

}

public class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// Room size in tiles; CreateRoom halves these with integer division, so the default 16 by 10
    /// puts the corners 8 and 5 units from the centre.
    /// </summary>
    public int RoomWidth = 16;
    public int RoomHeight = 10;
    public int RoomCount = 10;
    public GameObject Corner;
    public GameObject Wall;
    public GameObject Door;

    /// <summary>
    /// Keyed by room centre. Start checks for a key before calling CreateRoom because
    /// Dictionary.Add throws on a duplicate.
    /// </summary>
    public Dictionary<Vector2, Room> roomMap = new Dictionary<Vector2,Room>();

    public GameObject[] FloorTiles;
    
    public GameObject[] Actors;

    public GameObject player1;
    public GameObject player2;

    // Start is called before the first frame update
    private void Start()
    {
        CreateRoom(RoomWidth, RoomHeight, 0, 0);

        // i advances only when a room is placed, so picks that land on an occupied spot are
        // retried and the map ends with RoomCount + 1 rooms.
        for(int i = 0; i < RoomCount;)
        {
            // 0 east, 1 north, 2 west, 3 south; a new centre is one room size plus one tile away,
            // so with the defaults the room east of (0,0) is centred at (17,0).
            int chosenDirection = Random.Range(0, 4);
            var chosenRoom = roomMap.ElementAt(Random.Range(0, roomMap.Count));

            if (chosenDirection == 0)
            {
                if (!roomMap.ContainsKey(new Vector2(chosenRoom.Value.x + RoomWidth + 1, chosenRoom.Value.y)))
                {
                    i++;
                    var newRoom = CreateRoom(RoomWidth, RoomHeight, chosenRoom.Value.x + RoomWidth + 1, chosenRoom.Value.y);
                    // Only the chosen room and the new one are linked; if the new room also
                    // borders other existing rooms, those shared sides stay flagged as closed.
                    chosenRoom.Value.hasRoomEast = true;
                    newRoom.hasRoomWest = true;
                }
            }
            else if (chosenDirection == 1)
            {
                if (!roomMap.ContainsKey(new Vector2(chosenRoom.Value.x, chosenRoom.Value.y + RoomHeight + 1)))
                {
                    i++;
                    var newRoom = CreateRoom(RoomWidth, RoomHeight, chosenRoom.Value.x, chosenRoom.Value.y + RoomHeight + 1);
                    chosenRoom.Value.hasRoomNorth = true;
                    newRoom.hasRoomSouth = true;
                }
            }
            else if (chosenDirection == 2)
            {
                if (!roomMap.ContainsKey(new Vector2(chosenRoom.Value.x - RoomWidth - 1, chosenRoom.Value.y)))
                {
                    i++;
                    var newRoom = CreateRoom(RoomWidth, RoomHeight, chosenRoom.Value.x - RoomWidth - 1, chosenRoom.Value.y);
                    chosenRoom.Value.hasRoomWest = true;
                    newRoom.hasRoomEast = true;
                }
            }
            else if (chosenDirection == 3)
            {
                if (!roomMap.ContainsKey(new Vector2(chosenRoom.Value.x, chosenRoom.Value.y - RoomHeight - 1)))
                {
                    i++;
                    var newRoom = CreateRoom(RoomWidth, RoomHeight, chosenRoom.Value.x, chosenRoom.Value.y - RoomHeight - 1);
                    chosenRoom.Value.hasRoomSouth = true;
                    newRoom.hasRoomNorth = true;
                }
            }
        }
        // -1 marks that nothing has been picked yet, so the first pair is always taken. Pairs
        // include a room with itself, and with strict greater-than the first pair found at the
        // largest distance wins.
        float longestDistance = -1;
        Room residence1 = null;
        Room residence2 = null;

        foreach (var location1 in roomMap)
        {
            foreach (var location2 in roomMap)
            {
                if(longestDistance == -1 || (new Vector2(location1.Value.x, location1.Value.y) - new Vector2(location2.Value.x, location2.Value.y)).magnitude > longestDistance)
                {
                    residence1 = location1.Value;
                    residence2 = location2.Value;
                    longestDistance = (new Vector2(location1.Value.x, location1.Value.y) - new Vector2(location2.Value.x, location2.Value.y)).magnitude;
                }
            }
        }
        // With RoomCount 0 the only pair is the start room with itself, so both players are placed
        // there.
        if(residence1 != null)
        {
            player1.transform.position = new Vector3(residence1.x, residence1.y, player1.transform.position.z);
            residence1.isSafe = true;
        }
        if(residence2 != null)
        {
            player2.transform.position = new Vector3(residence2.x, residence2.y, player2.transform.position.z);
            residence2.isSafe = true;
        }

        // CreateRoom left a three-tile gap in the middle of every side; here each gap gets three
        // walls when there is no neighbour that way, or a single door when there is.
        foreach (var room in roomMap)
        {
            if (!room.Value.hasRoomEast)
            {
                Instantiate(Wall, new Vector3(room.Value.x + RoomWidth / 2, room.Value.y - 1, 0), Quaternion.Euler(0, 0, 270));
                Instantiate(Wall, new Vector3(room.Value.x + RoomWidth / 2, room.Value.y, 0), Quaternion.Euler(0, 0, 270));
                Instantiate(Wall, new Vector3(room.Value.x + RoomWidth / 2, room.Value.y + 1, 0), Quaternion.Euler(0, 0, 270));
            }
            else
            {
                // Each side of a connection gets its own door: rooms at x 0 and 17 put doors at x
                // 8 and x 9, on either side of the one-tile space between them.
                Instantiate(Door, new Vector3(room.Value.x + RoomWidth / 2, room.Value.y, 0), Quaternion.Euler(0, 0, 270));
            }
            if (!room.Value.hasRoomWest)
            {
                Instantiate(Wall, new Vector3(room.Value.x - RoomWidth / 2, room.Value.y - 1, 0), Quaternion.Euler(0, 0, 90));
                Instantiate(Wall, new Vector3(room.Value.x - RoomWidth / 2, room.Value.y, 0), Quaternion.Euler(0, 0, 90));
                Instantiate(Wall, new Vector3(room.Value.x - RoomWidth / 2, room.Value.y + 1, 0), Quaternion.Euler(0, 0, 90));
            }
            else
            {
                Instantiate(Door, new Vector3(room.Value.x - RoomWidth / 2, room.Value.y, 0), Quaternion.Euler(0, 0, 90));
            }
            if (!room.Value.hasRoomNorth)
            {
                Instantiate(Wall, new Vector3(room.Value.x + 1, room.Value.y + RoomHeight / 2, 0), Quaternion.Euler(0, 0, 0));
                Instantiate(Wall, new Vector3(room.Value.x, room.Value.y + RoomHeight / 2, 0), Quaternion.Euler(0, 0, 0));
                Instantiate(Wall, new Vector3(room.Value.x - 1, room.Value.y + RoomHeight / 2, 0), Quaternion.Euler(0, 0, 0));
            }
            else
            {
                Instantiate(Door, new Vector3(room.Value.x, room.Value.y + RoomHeight / 2, 0), Quaternion.Euler(0, 0, 0));
            }
            if (!room.Value.hasRoomSouth)
            {
                Instantiate(Wall, new Vector3(room.Value.x + 1, room.Value.y - RoomHeight / 2, 0), Quaternion.Euler(0, 0, 180));
                Instantiate(Wall, new Vector3(room.Value.x, room.Value.y - RoomHeight / 2, 0), Quaternion.Euler(0, 0, 180));
                Instantiate(Wall, new Vector3(room.Value.x - 1, room.Value.y - RoomHeight / 2, 0), Quaternion.Euler(0, 0, 180));
            }
            else
            {
                Instantiate(Door, new Vector3(room.Value.x, room.Value.y - RoomHeight / 2, 0), Quaternion.Euler(0, 0, 180));
            }
            // Interior tiles only: with the defaults, 15 by 9 = 135 tiles, each with a 10 in 100
            // chance, so about 13 or 14 actors per room.
            for (int i = 1; i < RoomWidth; i++)
            {
                for (int j = 1; j < RoomHeight; j++)
                {
                    if (!room.Value.isSafe)
                    {
                        if (Random.Range(0, 100) < 10)
                            Instantiate(Actors[Random.Range(0, Actors.Length)], new Vector3(room.Value.x + i - RoomWidth / 2, room.Value.y + j - RoomHeight / 2, 0), Quaternion.Euler(0, 0, 0));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the four corners and the side walls of a room centred at (x, y) and leaves the middle
    /// of each side open for Start to close or fit with a door. It then registers the Room and
    /// returns it; (x, y) must not already be a key.
    /// </summary>
    private Room CreateRoom(int width, int height, int x, int y)
    {
        Room retValue = new Room();
        retValue.x = x;
        retValue.y = y;

        Instantiate(Corner, new Vector3(x - width / 2, y + height / 2, 0), new Quaternion());
        Instantiate(Corner, new Vector3(x - width / 2, y - height / 2, 0), Quaternion.Euler(0, 0, 90));
        Instantiate(Corner, new Vector3(x + width / 2, y - height / 2, 0), Quaternion.Euler(0, 0, 180));
        Instantiate(Corner, new Vector3(x + width / 2, y + height / 2, 0), Quaternion.Euler(0, 0, 270));

        for(int i = 1; i < width; i++)
        {
            // Skips the three tiles around the centre: with width 16, i values 7, 8 and 9 are
            // skipped, which are x offsets -1, 0 and +1. The vertical sides below skip the same
            // offsets.
            if (i != width / 2 && i != width / 2 - 1 && i != width / 2 + 1)
            {
                Instantiate(Wall, new Vector3(x + i - width/2, y + height / 2, 0), new Quaternion());
                Instantiate(Wall, new Vector3(x + i - width / 2, y - height / 2, 0), Quaternion.Euler(0, 0, 180));
            }
        }

        for (int i = 1; i < height; i++)
        {
            if(i != height/2 && i != height/2 - 1 && i != height/2 + 1)
            {
                Instantiate(Wall, new Vector3(x + width/2, y + i - height / 2, 0), Quaternion.Euler(0, 0, 270));
                Instantiate(Wall, new Vector3(x - width / 2, y + i - height / 2, 0), Quaternion.Euler(0, 0, 90));
            }
        }

        roomMap.Add(new Vector2(x,y), retValue);

        return retValue;
    }
}
