/*
 * Keeps the list of live entities and forwards pause, game-end and per-step callbacks to each
 * entity not flagged as removed. New entities wait in a pending list that is merged at the start
 * of FixedUpdate, SetPaused and OnGameFinished. Removed entities are only flagged, then dropped at
 * the end of LateFixedUpdate, so the main list never changes while a loop is walking it.
 */
using System.Collections.Generic;

public static class EntityManager
{
	private static List<Entity> _entities = new List<Entity>();
    private static List<Entity> _addedEntities = new List<Entity>();

	public static void AddEntity(Entity entity)
	{
        _addedEntities.Add(entity);
	}

	public static void RemoveEntity(Entity entity)
	{
        entity.Removed = true;
	}

    public static void SetPaused(bool paused)
    {
        if (_addedEntities.Count > 0)
        {
            _entities.AddRange(_addedEntities);
            _addedEntities.Clear();
        }

        int count = _entities.Count;
        for (int i = 0; i < count; i++)
        {
            Entity entity = _entities[i];
            if (!entity.Removed)
            {
                entity.SetPaused(paused);
            } 
        }
    }

    public static void OnGameFinished(bool win)
    {
        if (_addedEntities.Count > 0)
        {
            _entities.AddRange(_addedEntities);
            _addedEntities.Clear();
        }

        int count = _entities.Count;
        for (int i = 0; i < count; i++)
        {
            Entity entity = _entities[i];
            if (!entity.Removed)
            {
                entity.OnGameFinished(win);
            } 
        }
    }

	/// <summary>
	/// Forgets every entity, pending ones included, without touching their Removed flags.
	/// </summary>
	public static void Clear()
    {
        _entities.Clear();
        _addedEntities.Clear();
	}

	public static void FixedUpdate()
	{
        if (_addedEntities.Count > 0)
        {
            _entities.AddRange(_addedEntities);
            _addedEntities.Clear();
        }

		int count = _entities.Count;
		for (int i = 0; i < count; i++)
		{
            Entity entity = _entities[i];
            if (!entity.Removed)
            {
                entity.OnFixedUpdate();
            } 
		}
	}

    /// <summary>
    /// Does not merge pending entities, so an entity added since the last FixedUpdate gets no late
    /// update until it has had a fixed update.
    /// </summary>
    public static void LateFixedUpdate()
	{
		int count = _entities.Count;
        bool isRemoved = false;
		for (int i = 0; i < count; i++)
		{
            Entity entity = _entities[i];
            if (entity.Removed)
            {
                isRemoved = true;
            }
            else
            {
                entity.OnLateFixedUpdate();
            }
		}

        // remove entities
        if (isRemoved)
        {
            // Walks backwards so RemoveAt does not shift the indices still to be visited.
            for (int i = count - 1; i >= 0; i--)
            {
                Entity entity = _entities[i];
                if (entity.Removed)
                {
                    _entities.RemoveAt(i);
                }
            }
        }
	}
}
