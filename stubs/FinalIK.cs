// Stand-in for Final IK (RootMotion.FinalIK): IK components and their solvers. There is no
// skeleton to solve here, so updating a solver changes nothing.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public abstract class IK : MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();
    }

    public class CCDIK : IK
    {
        private readonly IKSolver solver = new IKSolver();

        public override IKSolver GetIKSolver() => solver;
    }

    public class IKSolver
    {
        public void Update() { }
    }
}
