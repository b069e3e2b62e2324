// Stand-in for the host's agent framework (Sage.AOF, Sage.Messaging, Sage.Windows.Forms.AOF):
// working sets that hold named values, agents activated in them, and the message board that
// delivers messages to the agents.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Sage.Messaging;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.AOF
{
	/// <summary>
	/// Names a message that the agent answers with its method of that name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class AgentTargetsAttribute : Attribute
	{
		public AgentTargetsAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public static class Constants
	{
		public const string IsDirty = "IsDirty";
		public const string RaiseSaveforSettingsCoordinator = "RaiseSaveforSettingsCoordinator";
	}

	public enum WorkingSetScope
	{
		Workspace,
	}

	public class Agent : Component
	{
		protected WorkingSet workingSet;

		public string InstanceName { get; set; }

		/// <summary>
		/// Hands the agent the working set, enrols it there so that messages reach it, and calls
		/// OnActivate.
		/// </summary>
		public void Activate(WorkingSet set)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set");
			}
			workingSet = set;
			set.Enrol(this);
			OnActivate();
		}

		protected virtual void OnActivate()
		{
		}
	}

	/// <summary>
	/// The named values that the host shares with its agents, and the agents enrolled in it.
	/// </summary>
	public class WorkingSet
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		private readonly List<Agent> _agents = new List<Agent>();

		public void SetValue(string name, object value)
		{
			_values[name] = value;
		}

		public bool Contains(string name)
		{
			return _values.ContainsKey(name);
		}

		public object GetValue(string name)
		{
			object value;
			return _values.TryGetValue(name, out value) ? value : null;
		}

		public MessageBoard MessageBoard(WorkingSetScope scope)
		{
			return new MessageBoard(_agents);
		}

		internal void Enrol(Agent agent)
		{
			if (!_agents.Contains(agent))
			{
				_agents.Add(agent);
			}
		}
	}

	public class TaskSession : WorkingSet
	{
	}

	public class MessageBoard
	{
		private readonly IList<Agent> _agents;

		internal MessageBoard(IList<Agent> agents)
		{
			_agents = agents;
		}

		/// <summary>
		/// Delivers the message to every enrolled agent whose class names it in AgentTargets, by
		/// calling its method of that name, and hands back what each answered.
		/// </summary>
		public string[] SendMessage(string messageXml, object argument)
		{
			MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(messageXml);
			List<string> responses = new List<string>();
			foreach (Agent agent in new List<Agent>(_agents))
			{
				Type type = agent.GetType();
				foreach (AgentTargetsAttribute target in type.GetCustomAttributes(typeof(AgentTargetsAttribute), true))
				{
					if (target.Name != reader.Name)
					{
						continue;
					}
					MethodInfo method = type.GetMethod(target.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
						null, new Type[] { typeof(IMessageTypeDescriptorReader), typeof(object) }, null);
					if (method == null)
					{
						throw new MissingMethodException(type.FullName, target.Name);
					}
					try
					{
						responses.Add((string)method.Invoke(agent, new object[] { reader, argument }));
					}
					catch (TargetInvocationException ex)
					{
						ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
					}
				}
			}
			return responses.ToArray();
		}
	}
}

namespace Sage.Messaging
{
	public interface IMessageTypeDescriptorReader
	{
		string Name { get; }
	}

	internal class MessageTypeDescriptorReader : IMessageTypeDescriptorReader
	{
		private readonly string _name;

		public MessageTypeDescriptorReader(string xml)
		{
			_name = (string)XElement.Parse(xml).Attribute("Name");
		}

		public string Name
		{
			get { return _name; }
		}
	}

	public class MessageTypeDescriptor
	{
		private readonly string _name;

		public MessageTypeDescriptor(string name)
		{
			_name = name;
		}

		public string Xml
		{
			get { return new XElement("MessageTypeDescriptor", new XAttribute("Name", _name)).ToString(); }
		}
	}

	public class ReturnParam
	{
		public ReturnParam(string name, string value, string type)
		{
			Name = name;
			Value = value;
			Type = type;
		}

		public string Name { get; private set; }

		public string Value { get; private set; }

		public string Type { get; private set; }
	}

	public class SuccessResponse
	{
		private readonly string _name;
		private readonly List<ReturnParam> _returnParams = new List<ReturnParam>();

		public SuccessResponse()
		{
		}

		public SuccessResponse(string name)
		{
			_name = name;
		}

		public List<ReturnParam> ReturnParams
		{
			get { return _returnParams; }
		}

		public string Xml
		{
			get
			{
				XElement response = new XElement("Response", new XAttribute("Status", "Success"));
				if (_name != null)
				{
					response.Add(new XAttribute("Name", _name));
				}
				foreach (ReturnParam param in _returnParams)
				{
					response.Add(new XElement("ReturnParam", new XAttribute("Name", param.Name),
						new XAttribute("Type", param.Type), param.Value));
				}
				return response.ToString();
			}
		}
	}

	public class ErrorResponse
	{
		private readonly Exception _exception;

		public ErrorResponse(Exception exception)
		{
			_exception = exception;
		}

		public string Xml
		{
			get
			{
				return new XElement("Response", new XAttribute("Status", "Error"),
					new XElement("Error", new XAttribute("Type", _exception.GetType().FullName), _exception.Message)).ToString();
			}
		}
	}
}

namespace Sage.Windows.Forms.AOF
{
	public class GridAgentBase : Sage.AOF.Agent
	{
		public GridDataBoundGrid GridReference { get; set; }
	}

	/// <summary>
	/// The framework's own grid agents: they hold the settings that a designer gives them.
	/// </summary>
	public class GridColumnSaverAgent : GridAgentBase
	{
		public string SettingsCoordinator { get; set; }
	}

	public class GridFacilitiesAgent : GridAgentBase
	{
		public string BufferColumn { get; set; }

		public string ControlColumns { get; set; }

		public bool FillLastColumn { get; set; }

		public string GridHelp { get; set; }

		public string RequiredColumns { get; set; }

		public int RowHeaderWidth { get; set; }

		public bool SelectAll { get; set; }
	}

	public class GridShowHideColumnAgent : GridAgentBase
	{
		public string ControlColumns { get; set; }

		public string RequiredColumns { get; set; }
	}
}

namespace Sage.Windows.Forms.AOF.Design
{
	/// <summary>
	/// At EndInit, unless DelayActivation, gives each agent of the pipeline the grid and activates
	/// it in the working set, in pipeline order.
	/// </summary>
	public class GridAgentOrganizer : Component, ISupportInitialize
	{
		private readonly List<Sage.AOF.Agent> _activationPipeline = new List<Sage.AOF.Agent>();

		public GridAgentOrganizer()
		{
		}

		public GridAgentOrganizer(IContainer container)
		{
			container.Add(this);
		}

		public List<Sage.AOF.Agent> ActivationPipeline
		{
			get { return _activationPipeline; }
		}

		public GridDataBoundGrid Grid { get; set; }

		public Sage.AOF.WorkingSet workingSet { get; set; }

		public bool DelayActivation { get; set; }

		public string BucketName { get; set; }

		public string ControlColumnsName { get; set; }

		public string GridName { get; set; }

		public string RequiredColumnsName { get; set; }

		public string SettingsCoordinatorName { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			if (DelayActivation)
			{
				return;
			}
			foreach (Sage.AOF.Agent agent in _activationPipeline)
			{
				Sage.Windows.Forms.AOF.GridAgentBase gridAgent = agent as Sage.Windows.Forms.AOF.GridAgentBase;
				if (gridAgent != null)
				{
					gridAgent.GridReference = Grid;
				}
				agent.Activate(workingSet);
			}
		}
	}
}
