using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
namespace TORDABEX.Common.Entities
{
#pragma warning disable
    public class ParserInstance : DataFile
    {
        public string EditorName = "~/Views/JsonEditor/Index.cshtml";
        public string ParserFile;
        public string GetMethod;
        public string SetMethod;
        public string UpsertRoutine;
        public string Alias;
        private bool SnippetsLoaded = false;

        public string GetArchetypes()
        {
            List<string> archetypes = new List<string>();
            if (!SnippetsLoaded)
            {
                Globals.LoadSnippetsFromFile(this.ParserFile);
                SnippetsLoaded = true;
            }
            foreach (Type t in Globals.Snippets.Keys)
            {
                if (t.CustomAttributes.Count() > 0)
                {
                    if (t.CustomAttributes.Any(a => a.AttributeType == typeof(DeployableArchetype)))
                    {
                        archetypes.Add(t.Name);
                    }
                }
            }
            return string.Join(",", archetypes);
        }

        /// <summary>
        /// Corresponde a un método para extraer información desde el origen de datos, producto de leer un archivo o recibir 
        /// la información desde TFS, etc.
        /// </summary>
        /// <param name="parameters">Parámetros necesarios para realizar la sustitución de parámetros en el tipo de datos configurado.</param>
        /// <returns></returns>
        public Generic Get(List<Parameter> parameters)
        {
            if (parameters != null)
                return Get(parameters.Select(m => new KeyValuePair<string, string>(m.Key, m.Value.ToString())).ToList());
            else return Get();
        }

        /// <summary>
        /// Corresponde a un método para extraer información desde el origen de datos, producto de leer un archivo o recibir 
        /// la información desde TFS, etc.
        /// </summary>
        /// <param name="parameters">Parámetros necesarios para realizar la sustitución de parámetros en el tipo de datos configurado.</param>
        /// <returns></returns>
        public Generic Get(List<KeyValuePair<string, string>> parameters = null)
        {
            // Se define el resultado por omisión que debe manejar un sorteador al preparar los datos.
            Generic result = new Generic();
            parameters = parameters ?? new List<KeyValuePair<string, string>>();
            // Generar la estructura de datos que puede ser consumida por los parsers.
            Generic input = new Generic();
            input.Add("this", this);
            input.Add("parameters", parameters);

            // Cargar la información desde el origen de datos usando el mecanismo correspondiente.
            dynamic data = null;
            if (SourceType == RepositorySourceType.LocalFile)
            {
                var srcfile = CheckSources(parameters, result, false);
                if (result.ContainsKey("ERRORS"))
                    return result;
                if (srcfile.Extension == ".xls" || srcfile.Extension == ".xlsx")
                {
                    input.Add("sourcefile", srcfile.FullName);
                }
                else
                {
                    data = System.IO.File.ReadAllText(srcfile.FullName);
                }
            }
            if (SourceType == RepositorySourceType.TeamFoundationService)
            {
                if (!parameters.Any(a => a.Key == "tfsuser"))
                {
                    Globals.IncludeError(My.Literal.Get("El parámetro tfsuser no se encuentra, incluya el nombre de usuario de TFS como parámetro tfsuser para su configurador."), result);
                }
                if (!parameters.Any(a => a.Key == "tfspass"))
                {
                    Globals.IncludeError(My.Literal.Get("El parámetro tfspass no se encuentra, incluya su clave de usuario de TFS como parámetro tfspass para su configurador."), result);
                }

                data = TFS.GetFromTFS(input, result, false);
                if (result.ContainsKey("ERRORS"))
                    return result;
            }


            Globals.LoadSnippetsFromFile(this.ParserFile);
            SnippetsLoaded = true;
            input.Add("data", data);
            result = Globals.ExecuteCode(GetMethod, input);
            return result;
        }

        /// <summary>
        /// Compruebe si el parámetro path es realmente un archivo, directorio o path válido en Team Foundation Services según los parámetros
        /// de conexión en el archivo de configuración.
        /// </summary>
        /// <param name="parameters">Parámetros definidos por el cliente de configuración que pudieran ser incluidos en el origen de datos.</param>
        /// <returns></returns>
        private System.IO.FileInfo CheckSources(List<KeyValuePair<string, string>> parameters, Generic result, bool mustexistfile = true)
        {
            // Sustituir parámetros en el origen del archivo expresado en la instancia.
            string theconnstr = this.ConnectionString.Trim('/');
            string therouter = this.RoutePath.Trim('/');
            bool outsidepath = false;
            foreach (KeyValuePair<string, string> p in parameters ?? new List<KeyValuePair<string, string>>())
            {
                if ((theconnstr.Contains("@" + p.Key) || therouter.Contains("@" + p.Key)) && HasParentSegment(p.Value))
                {
                    Globals.IncludeError($"El parámetro @{p.Key} no puede hacer referencia a un directorio superior.", result);
                    outsidepath = true;
                }
                int count = parameters.Count(x => x.Key == p.Key);
                if (count > 1)
                {
                    Globals.IncludeError($"El parámetro @{p.Key} esta replicado {count} veces.", result);
                }

                if (theconnstr.Contains("@" + p.Key))
                {
                    theconnstr = theconnstr.Replace(("@" + p.Key), p.Value);
                }
                if (therouter.Contains("@" + p.Key))
                {
                    therouter = therouter.Replace(("@" + p.Key), p.Value);
                }
            }

            // Establecer la forma en que se obtendrá la información desde el origen de datos configurado.
            string localFile = (theconnstr + "\\" + therouter).Trim('/').Replace('/', '\\');

            if (outsidepath)
            {
                return new System.IO.FileInfo(localFile);
            }

            // Comprobar si el origen de datos existe.
            if (mustexistfile && !System.IO.File.Exists(localFile))
            {
                Globals.IncludeError("El archivo " + localFile + " no existe.", result);
            }
            else if (!mustexistfile && !System.IO.File.Exists(localFile))
            {
                try
                {
                    System.IO.File.WriteAllText(localFile, "");
                }
                catch (Exception ex)
                {
                    Globals.IncludeError(ex.ToString(), result);
                }
            }

            return new System.IO.FileInfo(localFile);
        }

        private static bool HasParentSegment(string value)
        {
            if (value == null)
                return false;
            return value.Split('/', '\\').Any(s => s.Contains("..") && s.Trim(' ', '.').Length == 0);
        }

        /// <summary>
        /// Corresponde a un método para insertar información en el origen de datos, producto de crear una fuente de datos localmente
        /// o enviar a actualizar los datos por medio de TFS, etc.
        /// </summary>
        /// <param name="parameters">Parámetros necesarios para realizar la sustitución de parámetros en el tipo de datos configurado.</param>
        /// <returns></returns>
        public bool Set(Generic input, List<Parameter> parameters)
        {
            if (parameters != null)
                return Set(input, parameters.Select(m => new KeyValuePair<string, string>(m.Key, m.Value.ToString())).ToList());
            else return Set(input);
        }

        /// <summary>
        /// Corresponde a un método para insertar información en el origen de datos, producto de crear una fuente de datos localmente
        /// o enviar a actualizar los datos por medio de TFS, etc.
        /// </summary>
        /// <param name="parameters">Parámetros necesarios para realizar la sustitución de parámetros en el tipo de datos configurado.</param>
        /// <returns></returns>
        public bool Set(Generic input, List<KeyValuePair<string, string>> parameters = null)
        {
            try
            {
                Globals.LoadSnippetsFromFile(this.ParserFile);
                SnippetsLoaded = true;

                input.Add("this", this);
                input.Add("parameters", parameters);
                Generic result = Globals.ExecuteCode(SetMethod, input);

                if (result.ContainsKey("ERRORS"))
                {
                    List<string> errors = (List<string>)result["ERRORS"];
                    foreach (string error in errors)
                    {
                        Globals.Print(error, fcolor: ConsoleColor.Black, bcolor: ConsoleColor.Black);
                    }
                    return false;
                }

                dynamic data = result.Get("data", (object)"");

                if (data == null)
                {
                    return false;
                }

                if (SourceType == RepositorySourceType.LocalFile)
                {
                    var srcfile = CheckSources(parameters, result, false);
                    if (result.ContainsKey("ERRORS"))
                        return false;

                    if (System.IO.File.Exists(srcfile.FullName))
                    {
                        var inidir = srcfile.Directory; var filen = srcfile.Name;
                        string backupfile = (inidir + "//backups//" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + filen);
                        if (!System.IO.Directory.Exists(inidir + "//backups"))
                        {
                            System.IO.Directory.CreateDirectory(inidir + "//backups");
                        }
                        System.IO.File.Copy(srcfile.FullName, backupfile);
                        System.IO.File.Delete(srcfile.FullName);
                    }

                    if (srcfile.Extension == ".xls" || srcfile.Extension == ".xlsx")
                        System.IO.File.WriteAllBytes(srcfile.FullName, data);
                    else System.IO.File.WriteAllText(srcfile.FullName, data);
                }

                if (SourceType == RepositorySourceType.TeamFoundationService)
                {
                    if (!parameters.Any(a => a.Key == "tfsuser"))
                    {
                        Globals.IncludeError(My.Literal.Get("El parámetro tfsuser no se encuentra, incluya el nombre de usuario de TFS como parámetro tfsuser para su configurador."), result);
                    }
                    if (!parameters.Any(a => a.Key == "tfspass"))
                    {
                        Globals.IncludeError(My.Literal.Get("El parámetro tfspass no se encuentra, incluya su clave de usuario de TFS como parámetro tfspass para su configurador."), result);
                    }

                    TFS.SetToTFS(input, result, data);
                    if (result.ContainsKey("ERRORS"))
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return false;
        }
    }
#pragma warning restore
}
