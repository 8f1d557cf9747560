/*
 * Builds in-memory sample data: a response protocol whose actions link to follow-up actions
 * through option codes, and a nested key-value tree shaped like parsed JSON. Both methods are
 * static, share no state and build new objects on each call. In the protocol, each action lists
 * options as a label plus a code, and each Commiting pairs a follow-up action with the codes that
 * lead to it. The returned Protocol starts at the visual-check action.
 */
using System;
using System.Collections.Generic;
using TORDABEX.Common;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Detached;

namespace TORDABEX.DataLogic
{
    public class Mocks
    {
        /// <summary>
        /// The links run from Comprobar to ContactarSAT on nosepuede or desconexion, and to
        /// ContactarResponsables on intrusion or noidentificable. ContactarResponsables leads to
        /// LlamarPolicia on fallo or noresponde, and LlamarPolicia leads back on critico, so the
        /// graph has cycles. ContactarSAT also points at itself on fallo.
        /// </summary>
        public static Protocol ProtocoloGeneral()
        {
            ElegibleAction comprobar = new ElegibleAction("Comprobar", "Comprobación visual de la notificación", "");
            ElegibleAction contactarresponsables = new ElegibleAction("ContactarResponsables", "Contactar con responsables de seguridad de la instalación", "--> Responsable A: 600 00 00 01 --> Responsable B: 600 00 00 02");
            ElegibleAction contactarsat = new ElegibleAction("ContactarSAT", "Contactar con servicio técnico", "--> Técnico: tecnico@service.example 600 00 00 03 ");

            comprobar.Options.Add(new ElegibleOption("Falsa alarma", "falsa"));
            comprobar.Options.Add(new ElegibleOption("No se han recibido imágenes", "nosepuede"));
            comprobar.Options.Add(new ElegibleOption("Sistema desconectado", "desconexion"));
            comprobar.Options.Add(new ElegibleOption("Intrusión detectada", "intrusion"));
            comprobar.Options.Add(new ElegibleOption("Animal, persona u objeto no identificable", "noidentificable"));
            comprobar.Commitings.Add(new Commiting(contactarsat, new Listable<String>(new string[] { "nosepuede", "desconexion" })));
            comprobar.Commitings.Add(new Commiting(contactarresponsables, new Listable<String>(new string[] { "intrusion", "noidentificable" })));

            contactarresponsables.Options.Add(new ElegibleOption("No responde al teléfono", "noresponde"));
            contactarresponsables.Options.Add(new ElegibleOption("No se ha podido llamar", "fallo"));
            contactarresponsables.Options.Add(new ElegibleOption("Contactado", "contactado"));

            ElegibleAction llamarpolicia = new ElegibleAction("LlamarPolicia", "Contactar con la policia", "Atención seguridad ciudadana (600 00 00 04) código de operador OPER-555");
            contactarresponsables.Commitings.Add(new Commiting(llamarpolicia, new Listable<String>(new string[] { "fallo", "noresponde" })));

            // Two labels share the code contactado, so either one records the same outcome.
            contactarsat.Options.Add(new ElegibleOption("Contactado por teléfono", "contactado"));
            contactarsat.Options.Add(new ElegibleOption("No se ha podido llamar", "fallo"));
            contactarsat.Options.Add(new ElegibleOption("Contactado por e-mail", "contactado"));
            contactarsat.Commitings.Add(new Commiting(contactarsat, new Listable<String>(new string[] { "fallo" })));

            // Three labels map to critico, so any of them selects the one Commiting back to
            // ContactarResponsables.
            llamarpolicia.Options.Add(new ElegibleOption("No se ha podido llamar", "critico"));
            llamarpolicia.Options.Add(new ElegibleOption("No procede llamar", "noprocede"));
            llamarpolicia.Options.Add(new ElegibleOption("Contactado", "contatado"));
            llamarpolicia.Options.Add(new ElegibleOption("No contestan", "critico"));
            llamarpolicia.Options.Add(new ElegibleOption("No aceptan código de operador", "critico"));
            llamarpolicia.Commitings.Add(new Commiting(contactarresponsables, new Listable<String>(new string[] { "critico" })));

            // AssociatedTags = { ... } is a collection initializer that calls Add on the
            // collection the Protocol already holds, so Protocol must create that collection
            // itself.
            return new Protocol()
            {
                Action = comprobar,
                AssociatedTags = { "general" },
                Name = "General",
                Subject = "Protocolo de actuación general"
            };
        }

        /// <summary>
        /// Returns a three-level tree: a person record whose Otros datos holds numeric measurements
        /// and a Hijos list of two child records. Each child has its own Otros datos with an empty
        /// Hijos list rather than no key, so every level has the same shape.
        /// </summary>
        public static Generic TreeJson()
        {
            var data = new Generic()
                {
                    { "Nombre", "Juan" },
                    { "Apellidos", "Pérez Gómez" }
                };

            Generic otherdata = new Generic();                
            otherdata.Add("Altura", 170);
            otherdata.Add("Peso", 70);

            List<object> hijos = new List<object>();
            Generic juanito = new Generic();
            juanito.Add("Nombre", "Juanito");
            juanito.Add("Apellidos", "Pérez López");
            Generic juanitoOtherData = new Generic();
            juanitoOtherData.Add("Altura", 70);
            juanitoOtherData.Add("Peso", 7);
            juanitoOtherData.Add("Hijos", new List<object>());
            juanito.Add("Otros datos", juanitoOtherData);
            hijos.Add(juanito);

            Generic ana = new Generic();
            ana.Add("Nombre", "Ana");
            ana.Add("Apellidos", "Pérez López");
            Generic anaOtherData = new Generic();
            anaOtherData.Add("Altura", 90);
            anaOtherData.Add("Peso", 12);
            anaOtherData.Add("Hijos", new List<object>());
            ana.Add("Otros datos", anaOtherData);
            hijos.Add(ana);


            otherdata.Add("Hijos", hijos);

            data.Add("Otros datos", otherdata);
            return data;
        }
    }
}
