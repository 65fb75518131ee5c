/*
 * Route joins the parent router's route with its own, nesting paths through the chain.
 */
using UnityEngine;

namespace Teldator.Backend.Controller
{
    public class Controller : Router
    {
        [SerializeField] private Router parent = null;

        public override string Route => $"{parent.Route}{base.Route}";
    }
}
