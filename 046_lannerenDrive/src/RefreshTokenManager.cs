/*
 * Keeps refresh tokens in one encrypted XML file, data.dat, in isolated storage: a data root with
 * one credentials element per server and login, each holding server, login and token children.
 * Every method reads the whole file, decrypts and parses it; the writing methods then change the
 * document, encrypt it again and overwrite the file, so each call is a full read-modify-write.
 * Matching uses exact, case-sensitive string comparison. Read and crypto failures are logged
 * instead of thrown, and after such a failure the file is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
    public class RefreshTokenManager: Loggable
    {
        public RefreshTokenManager(ILogger<RefreshTokenManager> logger) : base(logger)
        { }

        /// <summary>
        /// Returns the token of the first entry whose server and login both match, or null when the
        /// file is missing, empty, unreadable or undecryptable, or holds no such entry.
        /// </summary>
        public string GetRefreshToken(string server, string login)
        {
            string fileData = null;
            try
            {
                // A read failure is logged and treated like an empty file, leaving fileData null.
                fileData = IsolatedStorageHelper.ReadFromIsolatedStorage("data.dat");
            }
            catch (Exception ex)
            {
                Error(ex, $"GetRefreshToken: server={server}, login={login} - не удалось получить данные из изолированного хранилища");
            }

            string refreshToken = null;

            if (!string.IsNullOrEmpty(fileData))
            {
                XmlDocument xmlData = null;
                try
                {
                    // xmlData is created only after decryption succeeds, so a null xmlData below
                    // means the decrypt failed and the lookup is skipped.
                    fileData = ProtectedDataHelper.Decrypt(fileData, "ENTROPY_PLACEHOLDER");
                    xmlData = new XmlDocument();
                }
                catch (Exception ex)
                {
                    Error(ex, $"GetRefreshToken: server={server}, login={login} - не удалось расшифровать данные из изолированного хранилища");
                }

                if (xmlData != null)
                {
                    xmlData.LoadXml(fileData);

                    // FirstChild is taken as the data root; documents written by SetRefreshToken
                    // start with that element and carry no XML declaration.
                    foreach (XmlNode credentialsNode in xmlData.FirstChild.ChildNodes)
                    {
                        var currntServer = credentialsNode.SelectSingleNode("server")?.InnerText;
                        var currntLogin = credentialsNode.SelectSingleNode("login")?.InnerText;

                        // An entry lacking a server or login child yields null here and so never
                        // matches a non-null argument.
                        if (server == currntServer && login == currntLogin)
                        {
                            refreshToken = credentialsNode.SelectSingleNode("token")?.InnerText;
                            break;
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(refreshToken))
                Warn($"GetRefreshToken: server={server}, login={login} - refreshToken is null, returns null");

            if (DefaultSettings.IsDebugEnabled)
                Debug($"GetRefreshToken: server={server}, login={login} - returns NOT null");      

            return refreshToken;
        }

        /// <summary>
        /// Updates the token of the first entry matching server and login, or appends a new entry
        /// when none matches, so a repeated call for the same pair adds no duplicate.
        /// </summary>
        public void SetRefreshToken(string server, string login, string refreshToken)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"SetRefreshToken: server={server}, login={login}");
            
            string fileData = null;
            try
            {
                fileData = IsolatedStorageHelper.ReadFromIsolatedStorage("data.dat");
            }
            catch (Exception ex)
            {
                Error(ex, $"SetRefreshToken: server={server}, login={login} - не удалось получить данные из изолированного хранилища");
                // Unlike the read methods, a read failure aborts here, so a file that could not be
                // read is not replaced by a one-entry document.
                return;
            }

            XmlDocument xmlData = null;
            // An empty or missing file starts a new document holding only this entry.
            if (string.IsNullOrEmpty(fileData))
            {
                xmlData = new XmlDocument();
                var dataNode = xmlData.CreateElement("data");

                var serverNode = xmlData.CreateElement("server");
                serverNode.InnerText = server;

                var loginNode = xmlData.CreateElement("login");
                loginNode.InnerText = login;

                var tokenNode = xmlData.CreateElement("token");
                tokenNode.InnerText = refreshToken;

                // For server S, login L and token T the new document is data holding one
                // credentials element with server S, login L and token T, in that child order.
                var credentialsNode = xmlData.CreateElement("credentials");
                credentialsNode.AppendChild(serverNode);
                credentialsNode.AppendChild(loginNode);
                credentialsNode.AppendChild(tokenNode);
                dataNode.AppendChild(credentialsNode);

                xmlData.AppendChild(dataNode);
            }
            else
            {
                try
                {
                    fileData = ProtectedDataHelper.Decrypt(fileData, "ENTROPY_PLACEHOLDER");
                    // If decryption fails, xmlData stays null, the OuterXml access in the
                    // encryption step below throws inside its try, the error is logged and nothing
                    // is written.
                    xmlData = new XmlDocument();
                }
                catch (Exception e)
                {
                    Error(e, $"SetRefreshToken: server={server}, login={login} - не удалось расшифровать данные из изолированного хранилища");
                }

                if (xmlData != null)
                {
                    xmlData.LoadXml(fileData);

                    var isExists = false;
                    foreach (XmlNode credentialsNode in xmlData.FirstChild.ChildNodes)
                    {
                        var currntServer = credentialsNode.SelectSingleNode("server")?.InnerText;
                        var currntLogin = credentialsNode.SelectSingleNode("login")?.InnerText;

                        // Only the first match is updated; the break leaves any later entry with
                        // the same pair untouched.
                        if (server == currntServer && login == currntLogin)
                        {
                            var tokenNode = credentialsNode.SelectSingleNode("token");
                            tokenNode.InnerText = refreshToken;
                            isExists = true;
                            break;
                        }
                    }

                    if (!isExists)
                    {
                        var serverNode = xmlData.CreateElement("server");
                        serverNode.InnerText = server;

                        var loginNode = xmlData.CreateElement("login");
                        loginNode.InnerText = login;

                        var tokenNode = xmlData.CreateElement("token");
                        tokenNode.InnerText = refreshToken;

                        var credentialsNode = xmlData.CreateElement("credentials");
                        credentialsNode.AppendChild(serverNode);
                        credentialsNode.AppendChild(loginNode);
                        credentialsNode.AppendChild(tokenNode);

                        // The new entry goes after all existing entries under the data root.
                        xmlData.FirstChild.AppendChild(credentialsNode);
                    }
                }
            }

            string encryptedData = null;
            try
            {
                // The whole document is encrypted with the same entropy value used for decryption,
                // so the next read of the file can decrypt it.
                encryptedData = ProtectedDataHelper.Encrypt(xmlData.OuterXml, "ENTROPY_PLACEHOLDER");
            }
            catch (Exception e)
            {
                Error(e, $"SetRefreshToken: server={server}, login={login} - не удалось зашифровать данные для изолированного хранилища");
            }

            // сохраняем данные в изолированном хранилище
            if (!string.IsNullOrEmpty(encryptedData))
            {
                try
                {
                    // The file is replaced as a whole, and only when encryption produced non-empty
                    // output.
                    IsolatedStorageHelper.WriteToIsolatedStorage(encryptedData, "data.dat");
                }
                catch (Exception e)
                {
                    Error(e, $"SetRefreshToken: server={server}, login={login} - не удалось сохранить данные в изолированном хранилище");
                }
            }
        }

        /// <summary>
        /// Matches on server alone, whatever the login. Every matching entry is removed, and the
        /// file is rewritten only when a match was found.
        /// </summary>
        public void DeleteRefresTokens(string server)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"DeleteRefresToken: server={server}");

            string fileData = null;
            try
            {
                fileData = IsolatedStorageHelper.ReadFromIsolatedStorage("data.dat");
            }
            catch (Exception ex)
            {
                Error(ex, $"DeleteRefresTokens: server={server} - не удалось получить данные из изолированного хранилища");
            }

            if (!string.IsNullOrEmpty(fileData))
            {
                XmlDocument xmlData = null;
                try
                {
                    fileData = ProtectedDataHelper.Decrypt(fileData, "ENTROPY_PLACEHOLDER");
                    xmlData = new XmlDocument();
                }
                catch (Exception ex)
                {
                    Error(ex, $"DeleteRefresTokens: server={server} - не удалось расшифровать данные из изолированного хранилища");
                }

                if (xmlData != null)
                {
                    xmlData.LoadXml(fileData);

                    // Matches are collected first and removed after the loop, since removing
                    // children while enumerating the live ChildNodes list would disturb the
                    // enumeration.
                    var resultNodes = new List<XmlNode>();
                    foreach (XmlNode credentialsNode in xmlData.FirstChild.ChildNodes)
                    {
                        var currntServer = credentialsNode.SelectSingleNode("server")?.InnerText;
                        var currntLogin = credentialsNode.SelectSingleNode("login")?.InnerText;

                        if (server == currntServer)
                        {
                            resultNodes.Add(credentialsNode);
                        }
                    }

                    if (resultNodes.Count > 0)
                    {
                        foreach (var resultNode in resultNodes)
                            xmlData.FirstChild.RemoveChild(resultNode);

                        string encryptedData = null;
                        try
                        {
                            encryptedData = ProtectedDataHelper.Encrypt(xmlData.OuterXml, "ENTROPY_PLACEHOLDER");
                        }
                        catch (Exception exception)
                        {
                            Error(exception, $"DeleteRefresTokens: server={server} - не удалось зашифровать данные для изолированного хранилища");
                        }

                        if (!string.IsNullOrEmpty(encryptedData))
                        {
                            try
                            {
                                IsolatedStorageHelper.WriteToIsolatedStorage(encryptedData, "data.dat");
                            }
                            catch (Exception exception)
                            {
                                Error(exception, $"DeleteRefresTokens: server={server} - не удалось сохранить данные в изолированном хранилище");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the first entry matching both server and login; when none matches, nothing
        /// is re-encrypted or written.
        /// </summary>
        public void DeleteRefresToken(string server, string login)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"DeleteRefresToken: server={server}, login={login}");

            string fileData = null;
            try
            {
                fileData = IsolatedStorageHelper.ReadFromIsolatedStorage("data.dat");
            }
            catch (Exception ex)
            {
                Error(ex, $"DeleteRefresToken: server={server}, login={login} - не удалось получить данные из изолированного хранилища");
            }

            if (!string.IsNullOrEmpty(fileData))
            {
                XmlDocument xmlData = null;
                try
                {
                    fileData = ProtectedDataHelper.Decrypt(fileData, "ENTROPY_PLACEHOLDER");
                    xmlData = new XmlDocument();
                }
                catch (Exception ex)
                {
                    Error(ex, $"DeleteRefresToken: server={server}, login={login} - не удалось расшифровать данные из изолированного хранилища");
                }

                if (xmlData != null)
                {
                    xmlData.LoadXml(fileData);

                    XmlNode resultNode = null;
                    foreach (XmlNode credentialsNode in xmlData.FirstChild.ChildNodes)
                    {
                        var currntServer = credentialsNode.SelectSingleNode("server")?.InnerText;
                        var currntLogin = credentialsNode.SelectSingleNode("login")?.InnerText;

                        if (server == currntServer && login == currntLogin)
                        {
                            resultNode = credentialsNode;
                            break;
                        }
                    }

                    if (resultNode != null)
                    {
                        // Removal happens after the break, when the enumeration over ChildNodes
                        // has already ended.
                        xmlData.FirstChild.RemoveChild(resultNode);

                        string encryptedData = null;
                        try
                        {
                            encryptedData = ProtectedDataHelper.Encrypt(xmlData.OuterXml, "ENTROPY_PLACEHOLDER");
                        }
                        catch (Exception e)
                        {
                            Error(e, $"DeleteRefresToken: server={server}, login={login} - не удалось зашифровать данные для изолированного хранилища");
                        }

                        if (!string.IsNullOrEmpty(encryptedData))
                        {
                            try
                            {
                                IsolatedStorageHelper.WriteToIsolatedStorage(encryptedData, "data.dat");
                            }
                            catch (Exception e)
                            {
                                Error(e, $"DeleteRefresToken: server={server}, login={login} - не удалось сохранить данные в изолированном хранилище");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists the stored server and login pairs, without tokens, in file order; a missing,
        /// unreadable or undecryptable file yields an empty list, not null.
        /// </summary>
        public List<Tuple<string, string>> GetRefreshTokens()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug("GetRefreshTokens");

            var items = new List<Tuple<string, string>>();

            string fileData = null;
            try
            {
                fileData = IsolatedStorageHelper.ReadFromIsolatedStorage("data.dat");
            }
            catch (Exception ex)
            {
                Error(ex, "GetRefreshTokens: не удалось получить данные из изолированного хранилища");
            }

            if (!string.IsNullOrEmpty(fileData))
            {
                XmlDocument xmlData = null;
                try
                {
                    fileData = ProtectedDataHelper.Decrypt(fileData, "ENTROPY_PLACEHOLDER");
                    xmlData = new XmlDocument();
                }
                catch (Exception ex)
                {
                    Error(ex, "GetRefreshTokens: не удалось расшифровать данные из изолированного хранилища");
                }

                if (xmlData != null)
                {
                    xmlData.LoadXml(fileData);
                    foreach (XmlNode credentialsNode in xmlData.FirstChild.ChildNodes)
                    {
                        var currntServer = credentialsNode.SelectSingleNode("server")?.InnerText;
                        var currntLogin = credentialsNode.SelectSingleNode("login")?.InnerText;
                        // The server only has to be non-empty, while the login must also be
                        // non-blank: an entry whose login is one space is skipped, but one whose
                        // server is one space is kept.
                        if (!string.IsNullOrEmpty(currntServer) && !string.IsNullOrWhiteSpace(currntLogin))
                            items.Add(new Tuple<string, string>(currntServer, currntLogin));
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Drops the whole file, and with it every stored token for every server.
        /// </summary>
        public void DeleteRefreshTokens()
        {
            IsolatedStorageHelper.DeleteData("data.dat");
        }
    }
}
