/*
 * Checks the generated map: rooms joined as a tree with matching doors on both sides, set wall and
 * corner counts, the two heroes at the centres of the two farthest-apart rooms, which are the only
 * safe ones, and slimes and jars only in the other rooms.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
    [Fact]
    public void Start_GrowsATreeOfWalledRoomsWithTheHeroesSafeInTheTwoFarthestApart()
    {
        var rooms = scene.Map.roomMap;
        Assert.Equal(scene.Map.RoomCount + 1, rooms.Count);
        foreach (var room in rooms.Values)
        {
            // Rooms sit on a 17 by 11 grid, so a door flag must match the neighbour's opposite
            // flag and be false where no neighbour exists.
            Assert.Equal(room.hasRoomEast, rooms.TryGetValue(new Vector2(room.x + 17, room.y), out var east) && east.hasRoomWest);
            Assert.Equal(room.hasRoomNorth, rooms.TryGetValue(new Vector2(room.x, room.y + 11), out var north) && north.hasRoomSouth);
        }

        // A tree has one link fewer than rooms, each with a door on both sides; every other gap gets three walls.
        int Named(string name) => Object.FindObjectsOfType<BoxCollider2D>().Count(c => c.gameObject.name == name);
        Assert.Equal(2 * scene.Map.RoomCount, Named("Door"));
        Assert.Equal(4 * rooms.Count, Named("Corner"));
        // With 3 rooms and 4 doors: 36*3 + 3*(12 - 4) = 132 walls.
        Assert.Equal(36 * rooms.Count + 3 * (4 * rooms.Count - Named("Door")), Named("Wall"));

        // Snaps a position to the nearest grid point, e.g. x 20 gives 17 * Floor(1.68) = 17.
        Room RoomOf(Component c) => rooms[new Vector2(17 * Mathf.Floor(c.transform.position.x / 17 + 0.5f), 11 * Mathf.Floor(c.transform.position.y / 11 + 0.5f))];
        float farthest = rooms.Values.Max(a => rooms.Values.Max(b => (new Vector2(a.x, a.y) - new Vector2(b.x, b.y)).magnitude));
        Assert.Equal(farthest, (scene.Hero1.transform.position - scene.Hero2.transform.position).magnitude);
        Assert.Equal(new Vector2(RoomOf(scene.Hero1).x, RoomOf(scene.Hero1).y), (Vector2)scene.Hero1.transform.position);
        Assert.True(RoomOf(scene.Hero1).isSafe && RoomOf(scene.Hero2).isSafe);
        Assert.Equal(2, rooms.Values.Count(r => r.isSafe));

        // One in ten of the 15 x 9 interior tiles of each other room.
        var actors = Object.FindObjectsOfType<Slime>().Concat<Component>(Object.FindObjectsOfType<Jar>()).ToList();
        Assert.All(actors, a => Assert.False(RoomOf(a).isSafe));
        // With 12 rooms, the count must lie between 67.5 and 202.5.
        Assert.InRange(actors.Count, 0.05 * 135 * (rooms.Count - 2), 0.15 * 135 * (rooms.Count - 2));
        Assert.Contains(actors, a => a is Slime);
        Assert.Contains(actors, a => a is Jar);
    }
}
