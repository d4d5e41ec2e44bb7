// Stand-in for PlayMaker, the host that runs the actions in a Unity game's state machines: an
// action's base class, the Fsm that it sends events to, and the attributes that the actions carry.
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// A named event that an action sends to its Fsm.
	/// </summary>
	public class FsmEvent
	{
		public FsmEvent(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>
	/// Keeps the events sent to it, in order, where the host can read them.
	/// </summary>
	public class Fsm
	{
		public readonly List<FsmEvent> SentEvents = new List<FsmEvent>();

		/// <summary>
		/// An unset (null) event sends nothing.
		/// </summary>
		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null) {
				SentEvents.Add(fsmEvent);
			}
		}
	}

	/// <summary>
	/// The base of every action. The host hands it an Fsm, calls Reset() when the action is added
	/// to a state, OnEnter() when the state is entered and OnExit() when it is left.
	/// </summary>
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; set; }

		public bool Finished { get; private set; }

		public virtual void Reset()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnExit()
		{
		}

		public void Finish()
		{
			Finished = true;
		}
	}

	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category)
		{
		}
	}

	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text)
		{
		}
	}
}
