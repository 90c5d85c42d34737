/*
 * Stages reported while a transform list runs, and the callback receiving id, object, transform
 * and stage.
 */
using ST;
using UnityEngine;

public enum TransformEventType
{
	OnListBegin,
	OnListFinished,
	OnTransformBegin,
	OnTransformEnd,
	OnTransformCancel,
	OnForceFinished,
}

public delegate void TransformExecutionDelegate(int id, GameObject obj, ITransform transform, TransformEventType t);
