/*
 * Serializable affect record with property pairs, a trigger, and a nested artifact link holding a
 * buff id and a rate.
 */
using System;
using UnityEngine;

[Serializable]
public struct BattleAffectData
{
    public int id;
    public PropPair[] props;
    public AffectTrigger trigger;
    public RelateArtifact  artifact;
    [Serializable]
    public struct RelateArtifact
    {
        public int artifactId;
        public int affectBuffId;
        public float affectRate;
    }
}
