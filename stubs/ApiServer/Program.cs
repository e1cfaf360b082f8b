// Stand-in for the backend the app POSTs to: start it with --urls http://127.0.0.1:5080 and point
// the app at it with DORDEZO_API_BASE_URI=http://127.0.0.1:5080/.
ApiServer.Backend.Create(args).Run();
