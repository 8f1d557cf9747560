using TORDABEX.Common.Entities.PhotoVideo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace TORDABEX.Common.Entities.Detached
{
    #region Client<->Server common entities

    #region V2

    [Serializable]
    public class ProtocolResultOld
    {
        public DateTime RecordDate = DateTime.UtcNow;
        public string ProtocolName = "";
        public string Reason = "";
        public string User = "";
        public string Observations = "";
        public Dictionary<string, List<ElegibleOption>> Records = new Dictionary<string, List<ElegibleOption>>();

        /// <summary>
        /// Old records keyed by "ProtocolName|action"; the prefix is stripped for display, e.g. key
        /// "Fire|Call" under protocol "Fire" gives " &gt;&gt; Call: {A | B}".
        /// </summary>
        public string StringedRecords
        {
            get
            {
                string ret = "";

                foreach (var r in Records)
                {
                    ret += " >> " + StripProtocolPrefix(r.Key) + ": {"
                        + string.Join(" | ", r.Value.Select(o => o.Caption).ToList())
                        + "}";
                }

                return ret;
            }
        }

        /// <summary>
        /// Keys whose prefix is not the current ProtocolName followed by "|" are returned
        /// unchanged.
        /// </summary>
        private string StripProtocolPrefix(string key)
        {
            var prefix = ProtocolName + "|";
            return key.StartsWith(prefix) ? key.Substring(prefix.Length) : key;
        }

        public override string ToString()
        { return "[" + ProtocolName + "];[" + RecordDate.ToString("s") + "];[" + User + "];[" + Reason + "];[" + StringedRecords + "];[" + Observations + "]"; }

        /// <summary>
        /// Converts an old record into a ProtocolResult, resolving each key to an action of the
        /// given protocol; keys with no matching action are dropped silently.
        /// </summary>
        public ProtocolResult AsNew(Protocol proto)
        {
            var entry = new ProtocolResult()
            {
                Observations = Observations,
                ProtocolName = proto.Name,
                RecordDate = RecordDate,
                Reason = Reason,
                User = User,
            };

            foreach (var r in Records)
            {
                var action = proto.GetAction(StripProtocolPrefix(r.Key));

                if (action != null)
                { entry.Records.Add(new ActionResult(action, r.Value)); }
            }


            return entry;
        }
    }

    [Serializable]
    [KnownType(typeof(ProtocolResult))]
    [KnownType(typeof(Archetype))]
    public class NotificationBase
    {
        public Guid Id;
        public int EventId;
        public int DeviceId;
        public int Priority = 1;
        public long ImageId;
        public DateTime EventDate;
        public DateTime ReceivedDateTime;
        public string SourceSystemIP = "";
        public int SourceSystemPort;
        public string Facility;
        public List<ProtocolResult> StateDatas = new List<ProtocolResult>();
        public Archetype ExtendedData = new Archetype();

        [NonSerialized]
        public List<PhotoData> Photos = new List<PhotoData>();

        [NonSerialized]
        public List<VideoData> Videos = new List<VideoData>();

        /// <summary>
        /// Video is only expected for events dated before now and for a real device; a DeviceId of
        /// -1 or below means no device.
        /// </summary>
        public bool MayHasVideo => EventDate < DateTime.Now && DeviceId > -1;

        public string VideoFile => Globals.MySetting("NAS") + "\\Videos\\" + "AlarmId-" + this.Id.ToString("N");
        /// <summary>
        /// True when video may exist but the file is not yet on the NAS path, so the lookup should
        /// be tried again later.
        /// </summary>
        public bool MustRetry => MayHasVideo && (!Globals.FileExists(this.VideoFile));

        /// <summary>
        /// Identity for duplicate detection: Id, Priority and facility are ignored, so two
        /// receptions of the same event compare equal.
        /// </summary>
        public bool Equals(NotificationBase that)
        {
            return
                that.EventId == this.EventId
                && that.DeviceId == this.DeviceId
                && that.ImageId == this.ImageId
                && that.EventDate == this.EventDate;
        }
    }
    #endregion

    #endregion

    #region Client<->Server information exchange
    /// <summary>
    /// Representa um comando enviado para a máquina remota executar uma tarefa remotamente.
    /// </summary>
    [Serializable]
    public class TaskCommand
    {
        /// <summary>
        /// Id do comando enviado.
        /// </summary>
        public Guid OperationId;

        /// <summary>
        /// Snippet para realizar a tarefa remota
        /// </summary>
        public string SnippetName;

        /// <summary>
        /// expressão que se falsa, a operação não será realizada e passaremos para o próximo cliente.
        /// <para>Caso não exista ninguém que realize a tarefa, considerar como falha.</para>
        /// </summary>
        public string Precondition;

        /// <summary>
        /// Lista de tags que identificam features ou filtros que só clientes específicos devem responder.
        /// </summary>
        public string Tags;

        /// <summary>
        /// Data-hora em que o comando foi emitido
        /// </summary>
        public DateTime RequestedDate;

        /// <summary>
        /// Parêmetros a serem passados para a tarefa remota

        /// </summary>
        public Generic Input;

        /// <summary>
        /// Tempo até ser considerado Time-out e não ser mais válido
        /// </summary>
        public int Timeout = 10; //10 second
    }

    /// <summary>
    /// Representa um comando ainda aguardando ser respondido por uma máquina cliente.
    /// </summary>
    [Serializable]
    public class QeuedCommand : TaskCommand
    {
        /// <summary>
        /// Representa a máquina, aplicação e usuário que está executando o comando.
        /// </summary>
        public ClientInfo Client;

        /// <summary>
        /// Data-hora / instante em que a tarefa foi selecionada por uma máquina e disparada
        /// para execução.
        /// </summary>
        public DateTime QeuedDateTime;

        /// <summary>
        /// Data-hora / instante em que a tarefa terminou.
        /// </summary>
        public DateTime ResolvedDateTime;

        /// <summary>
        /// Resultado da operação da tarefa executada.
        /// </summary>
        public string RecievedOutput;
    }


    /// <summary>
    /// Representa os dados da máquina que ligou para entrar na fila de operações.
    /// Ao fazer uma chamada ao Server, essa classe será criada e atualizada
    /// para caber das necessidades de cada chamada.
    /// </summary>
    [Serializable]
    public class ClientInfo
    {
        /// <summary>
        /// Representa o Id da máquina cliente.
        /// Esse id é formado por uma concatenação de IP + MAC + MachineName + Softname
        /// para representar um único software rodando naquela máquina específica.
        /// </summary>
        public Guid ClientId;

        /// <summary>
        /// Data-hora em que foi realizado o último checkin desse cliente no servidor.
        /// </summary>
        public DateTime Lastseen;

        /// <summary>
        /// Usuário windows que está logado na máquina.
        /// </summary>
        public string CurrentUser;

        /// <summary>
        /// Unidade executável dentro do computador indicado para identificar principalmente
        /// quem está na fila de operações.
        /// </summary>
        public string AppDomain;

        /// <summary>
        /// Nome do computador que está se reportando.
        /// </summary>
        public string MachineName;

        /// <summary>
        /// Lista de tags caracterizando funcionalidades dispoíveis deste cliente.
        /// </summary>
        public string Tags;

        /// <summary>
        /// Filtro do tipo de alarmes para os quais o cliente está apto a responder / processar.
        /// </summary>
        public object[] DataFilter {get; set;}

        /// <summary>
        /// Tempo máximo para o servidor considerar que o cliente perdeu a conexão.
        /// </summary>
        public int Keepalive = 120; //60*2 segundos
    }

    #endregion

    #region View Models

    #region Monitor Remoto
    [Serializable]
    public class NumericId
    {
        public Guid Id;
        public string DataType;
        public string Description;
        public DateTime Modified;
        public long Value;
        /// <summary>
        /// Value++ is unchecked by default, so at long.MaxValue it wraps to long.MinValue rather
        /// than throwing.
        /// </summary>
        public void Increase() { try { Value++; Modified = DateTime.UtcNow; } catch (Exception) { } }
    }

    [Serializable]
    public class ElegibleAction
    {
        [DataMember]
        public string Name = "";

        [DataMember]
        public string Description = "";

        [DataMember]
        public string Title = "";

        [DataMember]
        public int MinSelection = 1;

        [DataMember]
        public int MaxSelection = 1;

        [DataMember]
        public List<ElegibleOption> Options = new List<ElegibleOption>();

        [DataMember]
        public List<Commiting> Commitings = new List<Commiting>();

        public ElegibleAction()
        {}

        public ElegibleAction(string name, string title, string info = "")
        {
            Name = name; Title = title; Description = info;
        }

        /// <summary>
        /// Returns the first commiting whose inputs accept the selection, or null when none does,
        /// which ends the action chain.
        /// </summary>
        public ElegibleAction NextAction(List<string> selection)
        {
            return
                Commitings
                    .Select(s => s.Commits(selection))
                    .Where(s => s != null)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Depth-first search through the action graph; the stack holds names already visited, so
        /// cycles end with null instead of recursing forever.
        /// </summary>
        public ElegibleAction FindAction(string name, List<string> stack)
        {
            // Names are compared, not references, so two distinct actions sharing a name are
            // treated as the same node.
            if (stack.Contains(Name)) return null;
            stack.Add(Name);
            
            if (Name == name) return this;

            // Returns the target itself, however deep in a child's branch it is found.
            return Commitings
                .Select(c => c.Me.FindAction(name, stack))
                .Where(a => a != null)
                .FirstOrDefault()
                ;
        }
    }

    [Serializable]
    public class ElegibleOption
    {
        [DataMember]
        public string Caption;

        [DataMember]
        public string Value;

        [DataMember]
        public string Tags;

        public ElegibleOption()
        { }

        public ElegibleOption(string name)
        {
            Caption = name;
            Value = name;
        }

        public ElegibleOption(string name, string value)
        {
            Caption = name;
            Value = value;
        }

        public ElegibleOption(string name, string value, string tags)
        {
            Caption = name;
            Value = value;
            this.Tags = tags;
        }
    }


    [Serializable]
    public class Commiting
    {
        [DataMember]
        public ElegibleAction Me;

        [DataMember]
        public List<string> Inputables = new List<string>();

        public Commiting()
        { }

        /// <summary>
        /// An empty Inputables list accepts any selection; otherwise every selected value must be
        /// in the list, so an empty selection also matches.
        /// </summary>
        public ElegibleAction Commits(List<string> values)
        {
            Func<List<string>, bool> logic = a => true;

            if (Inputables.Count() != 0)
            {
                logic = a => a.All(b => Inputables.Contains(b));
            }

            return logic(values) ? Me : null;
        }

        public Commiting(ElegibleAction me, List<string> inputables = null)
        {
            Me = me;

            if (inputables != null)
            { Inputables = inputables; }
        }
    }

    [Serializable]
    public class Protocol
    {
        [DataMember]
        public string Name;

        [DataMember]
        public string Subject;

        [DataMember]
        public ElegibleAction Action;

        [DataMember]
        public List<string> AssociatedTags = new List<string>();

        /// <summary>
        /// Checks the root action first, then searches its descendants; returns null when no action
        /// has that name.
        /// </summary>
        internal ElegibleAction GetAction(string name)
        {
            if (Action.Name == name) return Action;

            return Action.FindAction(name, new List<string>());
        }
    }

    [Serializable]
    [KnownType(typeof(ActionResult))]

    public class ProtocolResult
    {
        public DateTime RecordDate = DateTime.UtcNow;
        public string ProtocolName = "";
        public string Reason = "";
        public string User = "";
        public string Observations = "";
        public List<ActionResult> Records = new List<ActionResult>();

        public string StringedRecords
        {
            get
            {
                string ret = "";

                // Ordered by RecordStamp so the summary follows the order in which answers were
                // recorded.
                foreach (var r in Records.OrderBy(f => f.RecordStamp))
                {
                    ret += " >> " + r.Title + ": {"
                        + string.Join(" | ", r.Selections.Select(o => o.Caption).ToList())
                        + "}";
                }

                return ret;
            }
        }

        public override string ToString()
        { return "[" + ProtocolName + "];[" + RecordDate.ToString("s") + "];[" + User + "];[" + Reason + "];[" + StringedRecords + "];[" + Observations + "]"; }
    }

    [Serializable]
    [KnownType(typeof(ElegibleOption))]
    [KnownType(typeof(ElegibleAction))]
    public class ActionResult
    {
        [DataMember]
        public string Name = "";

        [DataMember]
        public string Description = "";

        [DataMember]
        public string Title = "";

        [DataMember]
        public DateTime RecordStamp = DateTime.UtcNow;

        [DataMember]
        public List<ElegibleOption> Selections = new List<ElegibleOption>();

        public ActionResult()
        {}

        public ActionResult(string name, string title, string info = "")
        {
            Name = name; Title = title; Description = info;
        }

        /// <summary>
        /// When options is given, the list is used as Selections directly rather than copied.
        /// </summary>
        public ActionResult(ElegibleAction action, List<ElegibleOption> options = null)
        {
            Name = action.Name;
            Title = action.Title;
            Description = action.Description;
            if (options != null) { Selections = options; }
        }
    }

    [Serializable]
    public class RelatedInt
    {
        public Guid Id;
        public string DataType; // "Clients.General.VideoDelayConfiguration"
        public string Description;
        public DateTime Modified;
        public long Value;
        public object Source; // either Client or Server

    }


    #endregion Monitor Remoto

    #endregion Models

}
