/*
 * Shape built from indexed joints that can be set, moved by a delta, inserted or removed, subject
 * to a minimum count and a cyclic flag.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TallaRo.Shapes
{
	internal interface IJointsContainer
	{
		int JointCount { get; }
		IList<PointF> Joints { get; }
		int MinimumJointCount { get; }
		bool IsCyclic { get; }
		bool IsExpandable { get; }
		void SetJoint(int index, PointF value);

		PointF MoveJoint(int index, PointF delta);

		void InsertJoint(PointF value);

		void RemoveJoint(PointF value);

		PointF GetJoint(int index);
	}
}
