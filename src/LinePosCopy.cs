/*
 * After each Update, stretches this object's Shapes Line between posA and posB in world space; the
 * Line is fetched once in Start.
 */
using UnityEngine;
using Shapes;

public class LinePosCopy : MonoBehaviour 
{
	public Transform posA;
	public Transform posB;

	Line line;

	void Start()
	{
		line = GetComponent<Line>();
	}
	
	void LateUpdate ()
	{
		line.Start = posA.position;
		line.End = posB.position;
	}
}
