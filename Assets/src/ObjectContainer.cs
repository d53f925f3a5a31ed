/*
 * Data holder pairing a Transform and CharacterBehaviour with type, availability and on-scene
 * flags.
 */
using UnityEngine;

public class ObjectContainer
{
    public string ContainerType { get; set; }

    public UnityEngine.Transform Data { get; set; }

    public bool IsAvaible { get; set; }

    public CharacterBehaviour CharacterScript { get; set; }

    public bool IsOnScene { get; set; }
}
