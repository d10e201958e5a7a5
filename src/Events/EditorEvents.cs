/*
 * Central hub for editor notifications: each Fire method packs its arguments into a dedicated
 * EventArgs object and hands it to a protected virtual On method, which raises the matching public
 * event synchronously on the calling thread. Every event follows this same Fire, On, event path,
 * so adding one means repeating all three pieces. Only the script controller change also goes to
 * the supervisor's event hub, and it does so after local subscribers have run. A subclass can
 * override any On method to intercept, alter or suppress an event before subscribers see it.
 */
using System;
using JALNERO.Core.Events.Args;
using JALNERO.Core.Supervisor;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.GBInput;
using JALNERO.Core.Starmap;
using UnityEngine;

namespace JALNERO.Editors.Events{

	/// <summary>
	/// Events are instance members, so whoever fires and whoever subscribes must reach the same
	/// EditorEvents instance; how that instance is obtained comes from the Service base.
	/// </summary>
	public class EditorEvents : Service<EditorEvents> {
		/// <summary>
		/// cd defaults to null for changes not tied to one command, and checkSpawns defaults to
		/// true; both only travel in the args, and handlers decide what to do with them.
		/// </summary>
		public void FireScriptControllerDataChange(DFScriptController md, DFScriptController.CommandData cd=null, bool checkSpawns=true){
			EditorEventArgsScriptControllerData args = new EditorEventArgsScriptControllerData();
			args.scriptController = md;
			args.commandData = cd;
			args.checkSpawns = checkSpawns;
			// Local editor subscribers run first; if one of them throws, the exception leaves this
			// method and the supervisor forwarding below never happens.
			this.OnScriptControllerDataChange(args);
			// Forwards the same controller and command to the supervisor's event hub; checkSpawns
			// is not passed on, so only editor-side handlers see it.
			SupervisorService.GetInstance().events.FireScriptControllerDataChange(md,cd);
		}
		
		protected virtual void OnScriptControllerDataChange(EditorEventArgsScriptControllerData e){
			// The delegate is copied to a local before the null check, so a handler that
			// unsubscribes between the check and the call cannot leave a null delegate to invoke;
			// every On method below repeats this pattern.
			EventHandler<EditorEventArgsScriptControllerData> handler = this.ScriptControllerDataChange;
			
			if(handler != null){
				// Handlers run one after another in subscription order, with this service as
				// sender, before control returns to the Fire method.
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsScriptControllerData> ScriptControllerDataChange;

		

		public void FireMissionItemGroupDataChange(ItemGroupData migd){
			EditorEventArgsItemGroup args = new EditorEventArgsItemGroup();
			args.missionItemGroupData = migd;
			// Unlike the script controller change, this stays inside the editor and is not
			// forwarded to the supervisor.
			this.OnMissionItemGroupDataChange(args);
		}
		
		protected virtual void OnMissionItemGroupDataChange(EditorEventArgsItemGroup e){
			EventHandler<EditorEventArgsItemGroup> handler = this.MissionItemGroupDataChange;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsItemGroup> MissionItemGroupDataChange;


		/* OBJECTIVE EVENTS */

		public void FireEditorObjectiveDataChange(DFScriptController.ObjectiveData miod){
			// Objective and trigger changes each carry only the changed data object, so listeners
			// must re-read anything else they need from it.
			EditorEventArgsObjective args = new EditorEventArgsObjective();
			args.objectiveData = miod;
			this.OnEditorObjectiveDataChange(args);
		}
		
		protected virtual void OnEditorObjectiveDataChange(EditorEventArgsObjective e){
			EventHandler<EditorEventArgsObjective> handler = this.EditorObjectiveDataChange;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsObjective> EditorObjectiveDataChange;

		public void FireEditorTriggerDataChange(DFScriptController.TriggerData mitd){
			EditorEventArgsTrigger args = new EditorEventArgsTrigger();
			args.missionTriggerData = mitd;
			this.OnEditorTriggerDataChange(args);
		}
		
		protected virtual void OnEditorTriggerDataChange(EditorEventArgsTrigger e){
			EventHandler<EditorEventArgsTrigger> handler = this.EditorTriggerDataChange;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsTrigger> EditorTriggerDataChange;

		/* TIMER EVENTS */

		public void FireMissionTimerDataChange(MissionData.MissionTimerData mitd){
			EditorEventArgsTimer args = new EditorEventArgsTimer();
			args.missionTimerData = mitd;
			this.OnMissionTimerDataChange(args);
		}
		
		protected virtual void OnMissionTimerDataChange(EditorEventArgsTimer e){
			EventHandler<EditorEventArgsTimer> handler = this.MissionTimerDataChange;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsTimer> MissionTimerDataChange;
		
		/* MISSION STARMAP CHANGE EVENTS */

		public void FireMissionStarSystemChange(StarSystem starSystem){
			EditorEventArgsStarSystem args = new EditorEventArgsStarSystem();
			args.starSystem = starSystem;
			this.OnMissionStarSystemChange(args);
		}
		
		protected virtual void OnMissionStarSystemChange(EditorEventArgsStarSystem e){
			EventHandler<EditorEventArgsStarSystem> handler = this.MissionStarSystemChange;
			
			if(handler != null){
				handler(this,e);
			}
		}

		public event EventHandler<EditorEventArgsStarSystem> MissionStarSystemChange;

		/* COMMAND EVENT */

		public void FireCommandChangeExternal(DFScriptController.CommandData commandData){
			// Change and select share EditorEventArgsCommand but raise separate events, so a
			// listener must subscribe to each one it cares about.
			EditorEventArgsCommand args = new EditorEventArgsCommand();
			args.commandData = commandData;
			this.OnCommandChangeExternal(args);
		}
		
		protected virtual void OnCommandChangeExternal(EditorEventArgsCommand e){
			EventHandler<EditorEventArgsCommand> handler = this.CommandChangeExternal;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsCommand> CommandChangeExternal;

		public void FireCommandSelectExternal(DFScriptController.CommandData commandData){
			EditorEventArgsCommand args = new EditorEventArgsCommand();
			args.commandData = commandData;
			this.OnCommandSelectExternal(args);
		}
		
		protected virtual void OnCommandSelectExternal(EditorEventArgsCommand e){
			EventHandler<EditorEventArgsCommand> handler = this.CommandSelectExternal;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsCommand> CommandSelectExternal;

		/* CONNECTION EVENTS */

		public void FireNewConnectionBeginDrag(string portName, string nodeRefName)
		{ 
			// Port events carry the port and node reference names as plain strings; droppedItem is
			// left unset here and is filled only by FireDropOnInput.
			EditorEventArgsPort args = new EditorEventArgsPort();
			args.portName = portName;
			args.nodeRefName = nodeRefName;
			this.OnNewConnectionBeginDrag(args);
		}
		
		protected virtual void OnNewConnectionBeginDrag(EditorEventArgsPort e){
			EventHandler<EditorEventArgsPort> handler = this.NewConnectionBeginDrag;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsPort> NewConnectionBeginDrag;

		/// <summary>
		/// Begin-drag for an existing connection uses the same argument shape as a new drag;
		/// listeners tell the two apart only by which event fired.
		/// </summary>
		public void FireExistingConnectionBeginDrag(string portName, string nodeRefName)
		{
			EditorEventArgsPort args = new EditorEventArgsPort();
			args.portName = portName;
			args.nodeRefName = nodeRefName;
			this.OnExistingConnectionBeginDrag(args);
		}
		
		protected virtual void OnExistingConnectionBeginDrag(EditorEventArgsPort e){
			EventHandler<EditorEventArgsPort> handler = this.ExistingConnectionBeginDrag;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsPort> ExistingConnectionBeginDrag;

		/// <summary>
		/// End-drag reports the port and node under the pointer when the drag finishes, again as
		/// plain name strings.
		/// </summary>
		public void FireConnectionEndDrag(string portName, string nodeRefName)
		{
			EditorEventArgsPort args = new EditorEventArgsPort();
			args.portName = portName;
			args.nodeRefName = nodeRefName;
			this.OnConnectionEndDrag(args);
		}
		
		protected virtual void OnConnectionEndDrag(EditorEventArgsPort e){
			EventHandler<EditorEventArgsPort> handler = this.ConnectionEndDrag;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsPort> ConnectionEndDrag;

		/* BASIC CONNECTOR CLASS (DFScriptNode) EVENTS */

		public void FireConnectionDrag()
		{
			// Passes null instead of EventArgs.Empty, so ConnectionDrag handlers receive a null e
			// and must not read from it.
			this.OnConnectionDrag(null);
		}
		
		protected virtual void OnConnectionDrag(EventArgs e){
			EventHandler handler = this.ConnectionDrag;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler ConnectionDrag;

		public void FireDropOnInput(string portName, string nodeRefName, GameObject droppedObject)
		{ 
			EditorEventArgsPort args = new EditorEventArgsPort();
			args.portName = portName;
			args.nodeRefName = nodeRefName;
			// The dropped GameObject travels with the port names, so a handler can tell what
			// landed on which input.
			args.droppedItem = droppedObject;
			this.OnDropOnInput(args);
		}
		
		protected virtual void OnDropOnInput(EditorEventArgsPort e){
			EventHandler<EditorEventArgsPort> handler = this.DropOnInput;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsPort> DropOnInput;

		/* EDITOR COLLAPSY EVENT */
		public void FireEditorCollapseToggle(JALNERO.Editors.UI.CommonFormElements.DFScript.BaseEditor baseEditor){
			// The BaseEditor being toggled is the only payload; the args carry no collapsed or
			// expanded flag.
			EditorEventArgsBaseEditor args = new EditorEventArgsBaseEditor();
			args.editor = baseEditor;
			this.OnEditorCollapseToggle(args);
		}
		
		protected virtual void OnEditorCollapseToggle(EditorEventArgsBaseEditor e){
			EventHandler<EditorEventArgsBaseEditor> handler = this.EditorCollapseToggle;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsBaseEditor> EditorCollapseToggle;


		/* FACTION EVENTS */
		
		public void FireEditorFactionDataChange(Faction faction){
			// Builds the same args as FireFactionChange but raises a different event, so the
			// method a caller picks decides which listeners hear it.
			EditorEventArgsFaction args = new EditorEventArgsFaction();
			args.factionData = faction;
			this.OnEditorFactionDataChange(args);
		}
		
		protected virtual void OnEditorFactionDataChange(EditorEventArgsFaction e){
			EventHandler<EditorEventArgsFaction> handler = this.EditorFactionDataChange;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsFaction> EditorFactionDataChange;
		
		public void FireFactionChange(Faction faction){
			EditorEventArgsFaction args = new EditorEventArgsFaction();
			args.factionData = faction;
			this.OnFactionChange(args);
		}
		
		protected virtual void OnFactionChange(EditorEventArgsFaction e){
			EventHandler<EditorEventArgsFaction> handler = this.FactionChange;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsFaction> FactionChange;



		/* TECH TREE ITEM EVENT */

		public void FireEditorTechTreeItemDataChange(TechTreeItemData techTreeItemData){
			EditorEventArgsTechTreeItemData args = new EditorEventArgsTechTreeItemData();
			args.techTreeItemData = techTreeItemData;
			this.OnEditorTechTreeItemDataChange(args);
		}
		
		protected virtual void OnEditorTechTreeItemDataChange(EditorEventArgsTechTreeItemData e){
			EventHandler<EditorEventArgsTechTreeItemData> handler = this.EditorTechTreeItemDataChange;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsTechTreeItemData> EditorTechTreeItemDataChange;

		/* EXCEPTION EVENTS */
		
		public void FireEditorException(string msg, System.Exception e){
			// Only raises EditorException; nothing here logs or rethrows, so with no subscribers
			// the message and exception go nowhere.
			EditorEventArgsException args = new EditorEventArgsException();
			args.e = e;
			args.message = msg;
			this.OnEditorException(args);
		}
		
		protected virtual void OnEditorException(EditorEventArgsException e){
			EventHandler<EditorEventArgsException> handler = this.EditorException;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsException> EditorException;

		/// <summary>
		/// Pairs an EditorFunctionAttribute with the GameData it targets; this class does not run
		/// the function, so a subscriber to EditorFunction has to.
		/// </summary>
		public void FireEditorFunction(EditorFunctionAttribute editorFunction, GameData targetObject){
			EditorEventArgsFunction args = new EditorEventArgsFunction();
			args.attr = editorFunction;
			args.targetObject = targetObject;
			this.OnEditorFunction(args);
		}
		
		protected virtual void OnEditorFunction(EditorEventArgsFunction e){
			EventHandler<EditorEventArgsFunction> handler = this.EditorFunction;
			
			if(handler != null){
				handler(this,e);
			}
		}
		public event EventHandler<EditorEventArgsFunction> EditorFunction;
	}
}
