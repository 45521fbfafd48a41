/*
 * Draws a predicted shot path: from the origin set by ShowPrediction, it sphere-casts with the
 * ally collider radius, reflects off each surface it hits, spends the distance covered, then
 * passes the collected points to the line renderer. UpdatePrediction relies on ShowPrediction
 * having set the origin first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotPrediction : MonoBehaviour {
	public LineRenderer lineRenderer;
	public float predictionDistance = 60.0f;
	public float minimumPredictionDistanceToCast = 2.5f;
	public LayerMask castLayerMask = -1;
	private float ballRadius;


	private List<Vector3> rendererVertexPos = new List<Vector3>();
	private float currentCastDistance;
	private RaycastHit hit;

	private Vector3 originPosition;
	private Vector3 currentDir;

	private void Awake() {
		if (lineRenderer == null) {
			lineRenderer = GetComponent<LineRenderer>();
		}
		
		ballRadius = Constants.allyColliderRadius;
	}

	private void OnEnable() {
		lineRenderer.enabled = false;
	}

	public void ShowPrediction(Vector3 dir, Vector3 originPosition) {
		lineRenderer.enabled = true;
		this.originPosition = originPosition;
		UpdatePrediction(dir);
	}

	public void UpdatePrediction(Vector3 dir) {
		currentCastDistance = predictionDistance;
		rendererVertexPos.Clear();
		rendererVertexPos.Add(originPosition);

		currentDir = dir;

		while (currentCastDistance > 0) {
			if (Physics.SphereCast(rendererVertexPos[rendererVertexPos.Count - 1], ballRadius, currentDir, out hit, currentCastDistance, castLayerMask)) {
				Debug.Log(hit.normal);
				// Offsetting the contact point by the radius along the normal places the vertex
				// where the ball's center sits at impact, and the next cast starts from there.
				rendererVertexPos.Add(hit.point + hit.normal * ballRadius);
				currentDir = Vector3.Reflect(currentDir, hit.normal);
				// Example: with 60 units left and a hit 20 units away, 40 units remain for the
				// bounced segment.
				currentCastDistance = (currentCastDistance - hit.distance);
				
			}
			else {
				// With no hit, the path ends in one straight segment that uses all the remaining
				// distance.
				rendererVertexPos.Add(rendererVertexPos[rendererVertexPos.Count - 1] + currentDir * currentCastDistance);
				break;
			}
		}
		
		UpdateLineRenderer();
	}

	public void HidePrediction() {
		lineRenderer.enabled = false;
	}

	private void UpdateLineRenderer() {
		lineRenderer.SetVertexCount(rendererVertexPos.Count);
		for (int i = 0; i < rendererVertexPos.Count; i++) {
			lineRenderer.SetPosition(i, rendererVertexPos[i]);
		}
	}
}
