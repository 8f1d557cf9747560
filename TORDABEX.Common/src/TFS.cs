using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.VisualStudio.Services.Common;
using TORDABEX;
using TORDABEX.Utils.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Threading;

using TORDABEX.Common.Entities;

namespace TORDABEX.Common
{
    /// <summary>
    /// https://docs.microsoft.com/en-us/azure/devops/integrate/concepts/dotnet-client-libraries?toc=%2Fazure%2Fdevops%2Fachieve-business-goals%2Ftoc.json&bc=%2Fazure%2Fdevops%2Fachieve-business-goals%2Fbreadcrumb%2Ftoc.json&view=azure-devops-2019
    /// </summary>
    public class TFS
    {
        /// <summary>
        /// Generar una conexión con un servidor de TFS
        /// </summary>
        /// <param name="tfsurl">URL del servidor de TFS</param>
        /// <param name="user">Usuario del servidor de TFS</param>
        /// <param name="password">Contraseña del usuario del servidor de TFS</param>
        /// <returns></returns>
        public static TfsTeamProjectCollection Connect(string tfsurl, string user, string password)
        {
            TfsTeamProjectCollection tfs;
            try
            {
                var uri = new Uri(tfsurl);
                Thread.CurrentPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                var myWindowsCredential = new VssCredentials(new WindowsCredential(new NetworkCredential(user, password)));
                tfs = new TfsTeamProjectCollection(uri, myWindowsCredential);
            }
            catch (Exception)
            {
                // The caller sees the real cause, not a null collection.
                throw;
            }

            return tfs;
        }

        /// <summary>
        /// Valida si un archivos existe dentro del repositorio TFS
        /// </summary>
        /// <param name="tfs"></param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool Exists(TfsTeamProjectCollection tfs, string filepath)
        {
            return GetItem(tfs, filepath) != null;
        }

        /// <summary>
        /// Obtiene el elemento de un archivo, si este existe en el repositorio de TFS
        /// </summary>
        /// <param name="tfs"></param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static Item GetItem(TfsTeamProjectCollection tfs, string filepath)
        {
            filepath = filepath.Replace(@"\", "/");

            var index = filepath.LastIndexOf("/");
            var filename = filepath.Substring(index).Trim('/');
            var folder_path = Path.Combine(filepath.Substring(0, index).Trim('/'), filename);
            var vcs = tfs.GetService(typeof(VersionControlServer)) as VersionControlServer;
            var items = vcs.GetItems($"$/{folder_path}", RecursionType.None);

            return items.Items.FirstOrDefault();

        }

        /// <summary>
        /// Comitea un archivo en TFS
        /// </summary>
        /// <param name="tfs"></param>
        /// <param name="filepath"></param>
        /// <param name="content"></param>
        /// <param name="comment"></param>
        /// <param name="resolveconflicts"></param>
        /// <returns></returns>
        public static bool Commit(TfsTeamProjectCollection tfs, string filepath, string content, string comment = "Programatically commited", bool resolveconflicts = false)
        {
            filepath = filepath.Replace(@"\", "/");

            var index = filepath.LastIndexOf("/");
            var filename = filepath.Substring(index).Trim('/');
            var folder_path = filepath.Substring(0, index).Trim('/');
            var serverfilepath = "$/" + Path.Combine(folder_path, filename);
            var vcs = tfs.GetService(typeof(VersionControlServer)) as VersionControlServer;
            return Commit(vcs, Environment.MachineName, serverfilepath, content, comment, resolveconflicts) != null;
        }

        /// <summary>
        /// Subir archivos a un repositorio TFS
        /// </summary>
        /// <param name="vcs"></param>
        /// <param name="workspace"></param>
        /// <param name="serverfilepath"></param>
        /// <param name="content"></param>
        /// <param name="comment"></param>
        /// <param name="resolveconflicts"></param>
        /// <returns></returns>
        private static Workspace Commit(VersionControlServer vcs, string workspace, string serverfilepath = "", string content = null, string comment = "Programatically commited", bool resolveconflicts = false)
        {
            // Obtenemos el Workspace
            Workspace workspaceobj = null;
            try
            {
                workspaceobj = vcs.GetWorkspace(workspace, vcs.AuthorizedUser);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(typeof(TFS), ex.ToString());
            }

            // Creamos el entorno de sincronización en caso de que no exista
            try
            {
                if (workspaceobj == null)
                {
                    workspaceobj = vcs.CreateWorkspace(workspace);
                }
                if (workspaceobj == null)
                {
                    Logger.LogFatal(typeof(TFS), "Impossible to get TFS workspace; commit failed");
                    return null;
                }

                // Comiteamos
                serverfilepath = serverfilepath.Replace(@"\", "/");
                if (serverfilepath != "")
                {
                    // An item that the workspace doesn't map yet gets a local copy in the temporary
                    // folder, which is mapped below.
                    var localfilepath = workspaceobj.TryGetLocalItemForServerItem(serverfilepath)
                        ?? Path.Combine(Path.GetTempPath(), workspace, serverfilepath.TrimStart('$').Trim('/'));

                    // Determinar si se tiene que añadir o modificar
                    if (!vcs.ServerItemExists(serverfilepath, ItemType.Any))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(localfilepath));
                        if (content != null)
                            File.WriteAllText(localfilepath, content);

                        workspaceobj.Map(serverfilepath, localfilepath);
                        workspaceobj.PendAdd(localfilepath);
                    }
                    else
                    {
                        workspaceobj.PendEdit(localfilepath);
                        if (content != null)
                            File.WriteAllText(localfilepath, content);
                    }

                    // Verificar si hay conflictos
                    var conflicts = workspaceobj.QueryConflicts(new[] { localfilepath }, true);
                    if (!resolveconflicts)
                    {
                        if (conflicts.Count() > 0)
                            return null;
                    }

                    //In this case, taking the Local Version of the file
                    foreach (var conflict in conflicts)
                    {
                        conflict.Resolution = Resolution.AcceptYours;
                        workspaceobj.ResolveConflict(conflict);
                    }

                    // Checkin the pending change of this file only
                    var pendingChanges = workspaceobj.GetPendingChanges().Where(c => string.Equals(c.ServerItem, serverfilepath, StringComparison.OrdinalIgnoreCase)).ToArray();
                    if (pendingChanges.Count() > 0)
                        workspaceobj.CheckIn(pendingChanges, comment);
                }
            }
            catch (Exception ex)
            {
                Globals.Print(ex.ToString());
                Logger.LogError(typeof(TFS), ex.ToString());
                return null;
            }

            return workspaceobj;
        }

        /// <summary>
        /// Obtiene el contenido de un archivo de TFS
        /// </summary>
        /// <param name="tfs"></param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static string GetContent(TfsTeamProjectCollection tfs, string filepath)
        {
            var result = "";
            var item = GetItem(tfs, filepath);
            if (item == null)
                return result;


            // Devuelve el contenido del archivo como string
            using (Stream stream = item.DownloadFile())
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                result = reader.ReadToEnd();
            }

            return result;
        }

        /// <summary>
        /// Obtiene el contenido de un archivo de TFS
        /// </summary>
        /// <param name="tfsurl"></param>
        /// <param name="filepath"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string GetContent(string tfsurl, string filepath, string user, string password)
        {
            var result = "";
            using (TfsTeamProjectCollection tfs = Connect(tfsurl, user, password))
                result = GetContent(tfs, filepath);
            return result;
        }

        public static TfsTeamProjectCollection GetTFS(List<KeyValuePair<string, string>> parameters, ParserInstance _this, Generic result)
        {
            var tfsurl = _this.ConnectionString.Trim('/');
            var filepath = _this.RoutePath.Trim('/');

            // Verificar que no haya repetidos
            foreach (var p in parameters)
            {
                var count = parameters.Count(x => x.Key == p.Key);
                if (count > 1)
                    Globals.IncludeError($"El parámetro @{p.Key} esta replicado {count} veces.", result);

                if (tfsurl.Contains("@" + p.Key))
                    tfsurl = tfsurl.Replace("@" + p.Key, p.Value);

                if (filepath.Contains("@" + p.Key))
                    filepath = filepath.Replace("@" + p.Key, p.Value);
            }

            var tfsuser = parameters.Where(x => x.Key == "tfsuser").FirstOrDefault().Value;
            var tfspass = parameters.Where(x => x.Key == "tfspass").FirstOrDefault().Value;

            return Connect(tfsurl, tfsuser, tfspass);
        }

        public static string GetFromTFS(Generic input, Generic result, bool mustexist = false)
        {
            try
            {
                // Obtener los parámetros de la instancia
                List<KeyValuePair<string, string>> parameters = input.Get("parameters", new List<KeyValuePair<string, string>>());
                ParserInstance _this = input.Get("this", new ParserInstance());

                // Obtener los datos de entrada
                // TFS URL
                var tfsurl = _this.ConnectionString.Trim('/');
                var filepath = _this.RoutePath.Trim('/');

                // Verificar que no haya repetidos
                foreach (var p in parameters)
                {
                    var count = parameters.Count(x => x.Key == p.Key);
                    if (count > 1)
                        Globals.IncludeError($"El parámetro @{p.Key} esta replicado {count} veces.", result);

                    if (tfsurl.Contains("@" + p.Key))
                        tfsurl = tfsurl.Replace("@" + p.Key, p.Value);

                    if (filepath.Contains("@" + p.Key))
                        filepath = filepath.Replace("@" + p.Key, p.Value);
                }

                // Si los dato de entrada están bien redireccionar la petición
                using (var tfs = GetTFS(parameters, _this, result))
                    if (mustexist && !Exists(tfs, filepath))
                        Globals.IncludeError("El archivo " + filepath + " no existe.", result);
                    else
                    {
                        try
                        {
                            return GetContent(tfs, filepath);
                        }
                        catch (Exception ex)
                        {
                            Globals.IncludeError(ex.ToString(), result);
                        }

                    }
            }
            catch (Exception ex)
            {
                Globals.IncludeError(ex.ToString(), result);
            }

            return "";
        }

        public static void SetToTFS(Generic input, Generic result, string content)
        {
            // Obtener los parámetros de la instancia
            List<KeyValuePair<string, string>> parameters = input.Get("parameters", new List<KeyValuePair<string, string>>());
            ParserInstance _this = input.Get("this", new ParserInstance());

            // Obtener los datos de entrada
            try
            {
                // TFS URL
                var tfsurl = _this.ConnectionString.Trim('/');
                var filepath = _this.RoutePath.Trim('/');

                // Verificar que no haya repetidos
                foreach (var p in parameters)
                {
                    var count = parameters.Count(x => x.Key == p.Key);
                    if (count > 1)
                        Globals.IncludeError($"El parámetro @{p.Key} esta replicado {count} veces.", result);

                    if (tfsurl.Contains("@" + p.Key))
                        tfsurl = tfsurl.Replace("@" + p.Key, p.Value);

                    if (filepath.Contains("@" + p.Key))
                        filepath = filepath.Replace("@" + p.Key, p.Value);
                }

                // Si los dato de entrada están bien redireccionar la petición
                using (var tfs = GetTFS(parameters, _this, result))
                    try
                    {
                        // Subir el archivo
                        if (!Commit(tfs, filepath, content))
                            Globals.IncludeError("SetToTFS fails", result);
                    }
                    catch (Exception ex)
                    {
                        Globals.IncludeError(ex.ToString(), result);
                    }

            }
            catch (Exception ex)
            {
                Globals.IncludeError(ex.ToString(), result);
            }
        }
    }
}
